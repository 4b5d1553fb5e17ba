using UnityEngine;

namespace Common.Utils
{
    public static class SpriteUtils
    {
        public static Sprite GetCropSpriteWidthByPercent(Sprite sourceSprite, float percent, int spriteWidth, int spriteHeight)
        {
            var crop = Sprite.Create(
                       sourceSprite.texture,
                       new Rect(0.0f, 0.0f, spriteWidth * percent, spriteHeight),
                       sourceSprite.bounds.min,
                       sourceSprite.pixelsPerUnit);
            return crop;
        }

        public static Sprite GetCropSpriteWidthByPercent(Sprite sourceSprite, float percent)
        {
            var width = sourceSprite.textureRect.width;
            var height = sourceSprite.textureRect.height;
            return GetCropSpriteWidthByPercent(sourceSprite, percent, (int)width, (int)height);
        }
    }
}
