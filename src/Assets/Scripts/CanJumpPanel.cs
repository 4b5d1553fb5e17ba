/*
 * Shows the attached Image when jump energy is collected and hides it on a jump unless
 * CharacterMotions.UnlimJump is set. Events subscribed in Start are released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Quest1.Character;


/// <summary>
/// Панелька, что мы можем прыгнуть
/// </summary>
public class CanJumpPanel : MonoBehaviour {

	private Image image;

	public Sprite UnlimJumpSprite;

	// Use this for initialization
	void Start () {
		image = GetComponent<Image>();
		// Stays hidden until the first GetJumpEnergy event.
		image.enabled = false;
		CommonEvents.Jump += JumpHandler;
		CommonEvents.GetJumpEnergy += JumpEnergyHandler;
	}
	
	void OnDestroy () {
		CommonEvents.Jump -= JumpHandler;
		CommonEvents.GetJumpEnergy -= JumpEnergyHandler;
	}
	
	private void JumpEnergyHandler (int e) {
		image.enabled = true;
		
	}
	
	private void JumpHandler () {
		if(CharacterMotions.UnlimJump) {
			return;
	 	}
		image.enabled = false;
	}
}
