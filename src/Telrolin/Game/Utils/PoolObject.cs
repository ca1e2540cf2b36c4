/*
 * Switches every behaviour in DisablableComponents off or on together, along with ObjectRenderer
 * when it is assigned. PoolManager turns them off while pooling and on when handing out, and the
 * GameObject itself stays active throughout.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class PoolObject : MonoBehaviour
    {
        public Renderer ObjectRenderer;
        public MonoBehaviour[] DisablableComponents;

        public void DisableComponents()
        {
            for (int i = 0; i < DisablableComponents.Length; i++)
            {
                DisablableComponents[i].enabled = false;
            }
            if (ObjectRenderer)
            {
                ObjectRenderer.enabled = false;
            }
        }

        public void EnableComponents()
        {
            for (int i = 0; i < DisablableComponents.Length; i++)
            {
                DisablableComponents[i].enabled = true;
            }
            if (ObjectRenderer)
            {
                ObjectRenderer.enabled = true;
            }
        }
    }
}
