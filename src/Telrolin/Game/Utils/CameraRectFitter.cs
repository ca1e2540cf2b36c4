/*
 * Scales a sprite so it exactly covers the main orthographic camera's view, optionally on Start.
 */
using UnityEngine;

namespace Telrolin.Game.Utils
{
    public class CameraRectFitter : MonoBehaviour
    {
        public SpriteRenderer SpriteRenderer;
        public bool RescaleOnStart;

        private void Start()
        {
            if (RescaleOnStart)
            {
                FitItemInRect();
            }
        }

        public void FitItemInRect()
        {

            // An orthographic size of 5 and an aspect of 1.5 give a 15 by 10 unit view, so a
            // sprite of 5 by 2 units is scaled by 3 and 5.
            float height = Camera.main.orthographicSize * 2.0f;
            float width = height * Camera.main.aspect;
            Sprite sprite = SpriteRenderer.sprite;
            float spriteWidth = sprite.textureRect.width / sprite.pixelsPerUnit;
            float spriteHeight = sprite.textureRect.height / sprite.pixelsPerUnit;

            SpriteRenderer.transform.localScale = new Vector3(width / spriteWidth, height / spriteHeight);

        }
    }
}
