/*
 * Builds sprites that show only the left part of a source sprite's texture area, cut to a given
 * fraction of its width.
 */
using UnityEngine;

namespace Common.Utils
{
    public static class SpriteUtils
    {
        public static Sprite GetCropSpriteWidthByPercent(Sprite sourceSprite, float percent, int spriteWidth, int spriteHeight)
        {
            // The new rect keeps the source's origin and full height, and the pivot is the
            // source's normalized pivot worked out from its bounds; for example, a bounds min of
            // -0.5 and a size of 1 give 0.5.
            return Sprite.Create(
                       sourceSprite.texture,
                       new Rect(sourceSprite.textureRect.x, sourceSprite.textureRect.y, spriteWidth * percent, spriteHeight),
                       new Vector2(-sourceSprite.bounds.min.x / sourceSprite.bounds.size.x, -sourceSprite.bounds.min.y / sourceSprite.bounds.size.y),
                       sourceSprite.pixelsPerUnit);
        }

        public static Sprite GetCropSpriteWidthByPercent(Sprite sourceSprite, float percent)
        {
            // Sizes come from the source's texture rect and are truncated to int, so a percent of
            // 0.5 on a 200-pixel-wide sprite keeps 100 pixels.
            var width = sourceSprite.textureRect.width;
            var height = sourceSprite.textureRect.height;
            return GetCropSpriteWidthByPercent(sourceSprite, percent, (int)width, (int)height);
        }
    }
}
