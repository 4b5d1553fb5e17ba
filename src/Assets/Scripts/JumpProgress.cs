/*
 * Gates tap-to-jump behind a three-second recharge shown as a growing bar. A tap jumps only when
 * the static progress is exactly 1, then resets it to 0 and starts a coroutine that adds
 * deltaTime/3 per frame, clamped at 1. Start precomputes 101 cropped sprites, one per percent. The
 * coroutine swaps in the matching sprite and widens the bar to 250 times the progress.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Utils;
using Quest1;
using UnityEngine;
using UnityEngine.UI;

public class JumpProgress : MonoBehaviour
{
    private Image image;
    private Sprite defaultSprite;
    private RectTransform rectTransform;

    private Sprite[] ProgressSprites = new Sprite[101];
    private int SpriteLastIndex = 100;

    public static float CharacterJumpProgress = 1;

    void Start()
    {
        CommonEvents.GameTap += JumpHandler;
        image = GetComponent<Image>();
        defaultSprite = image.sprite;
        rectTransform = GetComponent<RectTransform>();

        for (int i = 0; i <= 100; i++)
        {
            ProgressSprites[i] = SpriteUtils.GetCropSpriteWidthByPercent(defaultSprite, i/100.0f, 512, 71);
        }
    }

    private void OnDestroy()
    {
        // Static, so it is reset here to let the next scene start with a full bar.
        CharacterJumpProgress = 1;
        CommonEvents.GameTap -= JumpHandler;
    }

    private void JumpHandler()
    {
        // Exact comparison holds because the initial value is 1 and the coroutine clamps to
        // exactly 1.
        if (CharacterJumpProgress == 1)
        {

            Debug.Log("Jump");
            CommonEvents.OnJump();
            CharacterJumpProgress = 0;
            SpriteLastIndex = 0;
            StartCoroutine(JumpProgressGrow());
        }
    }

    private IEnumerator JumpProgressGrow()
    {
        while (true)
        {
            CharacterJumpProgress += (Time.deltaTime / 3);
            if (CharacterJumpProgress >= 1)
            {
                CharacterJumpProgress = 1;
            }

            // The sprite changes only when the whole percent rises: progress 0.437 selects sprite
            // 43 and a width of 109.25.
            if (((int)(CharacterJumpProgress * 100) > SpriteLastIndex))
            {
                SpriteLastIndex = (int) (CharacterJumpProgress * 100);
                image.sprite = ProgressSprites[SpriteLastIndex];
                rectTransform.sizeDelta = new Vector2(250*CharacterJumpProgress, rectTransform.sizeDelta.y);
            }

            if (CharacterJumpProgress == 1)
            {
                yield break;
            }

            yield return null;
        }
    }
}
