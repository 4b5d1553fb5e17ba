/*
 * Spins the object around its own up axis at RotationSpeed turns per second from a random starting
 * angle, except in scenes whose name contains "Game", where it stays still.
 */
using UnityEngine;

namespace Quest1.Character {
	public class BallRotation : MonoBehaviour {

		private float Phaze;
		private bool needRotate = true;
		public float RotationSpeed = 0.2f;
		
		// Use this for initialization
		void Start () {
			if (Application.loadedLevelName.Contains("Game")) {
				needRotate = false;
				return;
			}
			Phaze = Random.value*360;
			Rotate(Phaze);
		}
		
		// Update is called once per frame
		void Update () {
			// With the default 0.2, that is 72 degrees per second.
			Rotate(Time.deltaTime*RotationSpeed*360);
		}
		
		private void Rotate(float rot) {
			if (!needRotate) return;
			Vector3 axis = transform.TransformDirection(Vector3.up);
			transform.RotateAround(transform.position, axis, rot);
		
		}
	
	}
}
