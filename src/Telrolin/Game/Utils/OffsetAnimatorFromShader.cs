/*
 * Drives the shader float named by Y_OFFSET_VALUE on Renderer's material every frame, in a
 * coroutine loop that never ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class OffsetAnimatorFromShader : MonoBehaviour
    {
        public Renderer Renderer;
        [Range(-1, 1)]
        public float StartValue;
        [Range(-1, 1)]
        public float EndValue;
        [Range(0, 10)]
        public float AnimationSpeed = 1f;

        private const string Y_OFFSET_VALUE = "_HoverOffsetY";

        private void OnValidate()
        {
            // Raises EndValue by 0.1 on each Inspector validation while it is below StartValue, so
            // it creeps upward rather than being clamped.
            if (EndValue < StartValue)
                EndValue += 0.1f;
        }

        private IEnumerator Start()
        {
            float offsetYValue = -1;

            while (true)
            {
                // Moves a share of Time.deltaTime * AnimationSpeed of the remaining distance
                // toward 1. With speed 1 and deltaTime 0.1, the first frame goes from -1 to -0.8.
                // Once the value is above EndValue - 0.01 it jumps back to StartValue, and later
                // cycles start from there instead of -1.
                offsetYValue = Mathf.Lerp(offsetYValue, 1, Time.deltaTime * AnimationSpeed);
                Renderer.material.SetFloat(Y_OFFSET_VALUE, offsetYValue);
                if (offsetYValue > EndValue - 0.01f)
                {
                    offsetYValue = StartValue;
                }
                yield return null;
            }
        }
    }
}
