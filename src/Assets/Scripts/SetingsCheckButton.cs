/*
 * Toggles an on/off setting kept as an int in PlayerPrefs under ParamName, shows the checked or
 * unchecked sprite on this object's Image, and optionally switches background music to match; two
 * further handlers load scenes by name.
 */
using UnityEngine;
using UnityEngine.UI;


public class SetingsCheckButton : MonoBehaviour
{
    public string ParamName = "SoundOn";
    public bool BackgroundMusicParam;

    public Sprite CheckedImageSprite;
    public Sprite UnCheckedImageSprite;

    private Image image;
    private int paramValue;

	// Use this for initialization
	void Start ()
	{
	    // A missing key counts as 1, so the setting starts on.
	    paramValue = PlayerPrefs.HasKey(ParamName) ? PlayerPrefs.GetInt(ParamName) : 1;
	    image = gameObject.GetComponent<Image>();
	    SetImageSprite();
	}

    private void SetImageSprite()
    {
        image.sprite = paramValue == 1 ? CheckedImageSprite : UnCheckedImageSprite;
    }

    public void Click()
    {
        // Any stored value other than 1 counts as off, so a click turns it on and saves it at
        // once.
        paramValue = paramValue == 1 ? 0 : 1;
        SetImageSprite();
        PlayerPrefs.SetInt(ParamName, paramValue); 
        PlayerPrefs.Save();
        if (BackgroundMusicParam)
        {
            BackgroundMusicManager.SetMusic(paramValue == 1);
        }
    }

    public void ClickShop1()
    {
        Application.LoadLevel("SelectCharacterScene");
    }

    public void ClickShop2()
    {
        Application.LoadLevel("PurchaseJumps");
    }
}
