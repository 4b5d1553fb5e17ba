/*
 * On teleport, sets this panel's anchored y to -50 when the coin icon is active and -20 otherwise,
 * keeping x.
 */
using UnityEngine;

public class WinMenu : MonoBehaviour
{
    public GameObject CoinIconObject;

    void Start()
    {
        CommonEvents.Teleport += TeleportHandler;
    }

    private void OnDestroy()
    {
        CommonEvents.Teleport -= TeleportHandler;
    }

    private void TeleportHandler()
    {
        var rt = gameObject.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, CoinIconObject.active ? -50 : -20);
    }
}
