/*
 * Steps an Image through five battery sprites as level time passes, dropping one level every
 * batteryTime seconds, and shows a message once when the last level is reached.
 */
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

public class Battery : MonoBehaviour
{
    private Image image;
    private Sprite Charge4;
    public Sprite Charge3;
    public Sprite Charge2;
    public Sprite Charge1;
    public Sprite Charge0;

    /// <summary>
    /// This is the number of seconds per charge level; because it is static, all instances share
    /// it.
    /// </summary>
    static float batteryTime = 12;

    // Use this for initialization
    void Start()
    {
        image = GetComponent<Image>();
        // The sprite already set on the Image serves as the full-charge sprite.
        Charge4 = image.sprite;
    }

    // Update is called once per frame
    void Update()
    {
        // For example, 13 s after load gives 4 - floor(13/12) = 3; past 60 s the charge goes
        // negative, no case matches, and the empty sprite stays.
        int charge = 4 - (int)Mathf.Floor(Time.timeSinceLevelLoad / batteryTime);

        switch (charge)
        {
            case 4:
                image.sprite = Charge4;
                break;
            case 3:
                image.sprite = Charge3;
                break;
            case 2:
                image.sprite = Charge2;
                break;
            case 1:
                image.sprite = Charge1;
                break;
            case 0:
                // The message is sent only on the frame the sprite first changes to Charge0.
                if (image.sprite != Charge0)
                    CommonEvents.OnShowMessage("Батарейка села...");
                image.sprite = Charge0;
                break;
        }
    }
}
