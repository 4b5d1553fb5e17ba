/*
 * Shows the player's current character as a still preview under this object and rebuilds it on
 * every purchase event.
 */
using UnityEngine;
using Quest1.Character;
using Quest1;

public class CurrentCharacterView : MonoBehaviour 
{

    protected GameObject character;

	// Use this for initialization
	void Start () 
    {
        UpdateCharacter();
        CommonEvents.PurchaseEvent += OnPurchase;
    }

    void OnDestroy()
    {
        CommonEvents.PurchaseEvent -= OnPurchase;
    }

    void OnPurchase(string id)
    {
        UpdateCharacter();
    }
	
    private void UpdateCharacter()
    {
        // Removes the previous preview so that only one exists.
        if (character != null)
        {
            Destroy(character);
        }

        CharacterManager.CharacterData data = ResourceManagerBehaviour.characterManager.GetCurrentCharacterData();
        string prefabName = data.GetValue<string>("prefab", null);
        character = Instantiate<GameObject>(Resources.Load<GameObject>(prefabName));
        character.transform.parent = this.transform;
        
        // Applies a fixed pose and scale relative to this object.
        character.transform.localPosition = new Vector3(-42.34238f, -1.397285f, -89.93975f);
        character.transform.localEulerAngles = new Vector3(0f, 120f, 0f);
        character.transform.localScale = new Vector3(1f, 1f, 1f);
        
        Camera cam = character.transform.GetComponentInChildren<Camera>();
        if (cam != null)
        {
            // The prefab's own camera and CharacterMotions script are disabled, so the preview
            // neither renders through that camera nor runs motion code.
            cam.enabled = false;
        }

        CharacterMotions motion = character.transform.GetComponentInChildren<CharacterMotions>();
        if (motion != null)
        {
            motion.enabled = false;
        }
    }
}
