/*
 * Extension helpers for Unity objects. One looks up an Animator parameter. Four coroutines ease a
 * Transform's position or rotation toward a target over several frames and then snap it there.
 * They all share one stepping scheme, and each only runs once it is passed to StartCoroutine.
 */
using System.Collections;
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Checks every controller parameter and returns true only when one matches both name and
        /// type, so a parameter with the same name but another type gives false.
        /// </summary>
        public static bool HasParameterOfType(this Animator self, string name, AnimatorControllerParameterType type)
        {
            foreach (AnimatorControllerParameter item in self.parameters)
            {
                if (item.type == type && item.name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each frame lerps from the current position, so the steps shrink as it nears the target.
        /// With speed 1 and deltaTime 0.25 the weights used are 0, 0.25 and 0.5; lerpValue then
        /// reaches 0.75, passes 0.6, and the position snaps to the target on that third frame. A
        /// speed of zero or below never passes 0.6, so the loop never ends.
        /// </summary>
        public static IEnumerator LerpTo(this Transform self, Vector3 finalPosition, float speed)
        {
            float lerpValue = 0;

            while (true)
            {
                self.position = Vector3.Lerp(self.position, finalPosition, lerpValue);
                lerpValue += speed * Time.deltaTime;
                if (lerpValue > 0.6f)
                    break;
                yield return null;
            }

            self.position = finalPosition;
        }

        /// <summary>
        /// Reads the target's position again on every frame, so a target that moves is followed
        /// until the final snap.
        /// </summary>
        public static IEnumerator LerpTo(this Transform self, Transform finalPosition, float speed)
        {
            float lerpValue = 0;

            while (true)
            {
                self.position = Vector3.Lerp(self.position, finalPosition.position, lerpValue);
                lerpValue += speed * Time.deltaTime;
                if (lerpValue > 0.6f)
                    break;
                yield return null;
            }

            self.position = finalPosition.position;
        }

        /// <summary>
        /// Same scheme for rotation with Quaternion.Lerp; the final snap uses the target's rotation
        /// as it is when the loop ends.
        /// </summary>
        public static IEnumerator RotateTo(this Transform self, Transform finalPosition, float speed)
        {
            float lerpValue = 0;

            while (true)
            {
                self.rotation = Quaternion.Lerp(self.rotation, finalPosition.rotation, lerpValue);
                lerpValue += speed * Time.deltaTime;
                if (lerpValue > 0.6f)
                    break;
                yield return null;
            }

            self.rotation = finalPosition.rotation;
        }

        public static IEnumerator RotateTo(this Transform self, Quaternion finalPosition, float speed)
        {
            float lerpValue = 0;

            while (true)
            {
                self.rotation = Quaternion.Lerp(self.rotation, finalPosition, lerpValue);
                lerpValue += speed * Time.deltaTime;
                if (lerpValue > 0.6f)
                    break;
                yield return null;
            }

            self.rotation = finalPosition;
        }
    }
}
