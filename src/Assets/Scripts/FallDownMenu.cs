/*
 * On character fall-down, sets this panel's anchored y to -50 when the coin icon is active and -10
 * otherwise, keeping x.
 */
using UnityEngine;

public class FallDownMenu : MonoBehaviour
{
    public GameObject CoinIconObject;

    void Start()
    {
        CommonEvents.CharacterFallDown += CharacterFallDownHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.CharacterFallDown -= CharacterFallDownHandler;
    }

    private void CharacterFallDownHandler()
    {
        var rt = gameObject.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, CoinIconObject.active ? -50 : -10);
    }
}
