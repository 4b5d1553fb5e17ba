/*
 * Drives a physics ball from game events: horizontal swipes become capped impulses, a jump event
 * adds an upward impulse, and drag events turn and stretch a direction indicator. Gravity stays
 * off until the first swipe or jump calls CanRun, which also enables the SphereCollider. A
 * fall-down or teleport event sets disableSwipe, after which input only shrinks the indicator; a
 * teleport also zeroes the velocity after 1.5 seconds. Each collision re-arms jumping and may
 * raise a collision sound whose volume scales with speed.
 */
using UnityEngine;

namespace Quest1.Character {
	/**
	 * Двигающийся шарик
	 */
	public class BallMotion : MonoBehaviour {

		public float jumpTime = 0.1f;

		/// <summary>
		/// Turns swipe length into impulse: a swipe of length 2 gives magnitude 6, before the 0.5
		/// and 7 limits are applied.
		/// </summary>
		protected const float impulseCoef = 3;

		/**
		 * Может ли уже прыгать
		 */
		protected bool canJump = true;
		
		protected float maxImpulse = 7;
		protected float minImpulse = 0.5f;

		/// <summary>
		/// The speed that maps to full volume, since volume = magnitude / 10, capped at 1.
		/// </summary>
		protected float volumeCollisionMax = 10;


		protected float timeForJumpEnd;

		protected Rigidbody rigidBody;

		protected bool canRun;

		/// <summary>
		/// Static, so every BallMotion instance shares it; when set, HandleGameJump ignores
		/// canJump.
		/// </summary>
		public static bool UnlimJump;

		public Transform directionTransform;

		private bool needHideDirection;

		private bool needFreeze;
		protected float timeForFreeze;

		private bool disableSwipe;


		//--------------------------------------------------
		// Init
		//--------------------------------------------------
		void Awake () {		
			// Reset on each Awake so a value left over from an earlier scene does not carry over,
			// then set if AssetManager reports infinite jumps.
			UnlimJump = false;
			if(AssetManager.HasInfiniteJumps()) {
                    UnlimJump = true;
             }
		}

		// Use this for initialization
		void Start () {
			CommonEvents.CharacterFallDown += CharacterFallDownHandler;
			
			CommonEvents.Game3DSwipe += HandleGameSwipe;
			CommonEvents.Game3DSwipeDrag += HandleGameSwipeDrag;
			
			CommonEvents.Jump += HandleGameJump;
			
			CommonEvents.Teleport += TeleportHandler;
		
			CommonEvents.GetJumpEnergy += HandleGetJumpEnergy;
			CommonEvents.Observer += HandleObserver;
			
			CommonEvents.UnlimJump += UnlimJumpHandler;

			rigidBody = gameObject.GetComponent<Rigidbody>();
			// The ball rests in place until CanRun turns gravity on.
			if (rigidBody != null) rigidBody.useGravity = false;
		}
		
		void OnDestroy () {
			CommonEvents.Game3DSwipe -= HandleGameSwipe;
			CommonEvents.Game3DSwipeDrag -= HandleGameSwipeDrag;
			CommonEvents.CharacterFallDown -= CharacterFallDownHandler;
			CommonEvents.Jump -= HandleGameJump;
			CommonEvents.Teleport -= TeleportHandler;
			CommonEvents.GetJumpEnergy -= HandleGetJumpEnergy;
			
			CommonEvents.Observer -= HandleObserver;
			CommonEvents.UnlimJump -= UnlimJumpHandler;
		}				

		public void HideDirectionObject () {
			// A zero scale hides the indicator while keeping the object active.
			directionTransform.localScale = new Vector3(0,0,0);
		}

		//--------------------------------------------------
		// Events handling
		//--------------------------------------------------	
		private void CharacterFallDownHandler () {
			disableSwipe = true;
		}

		private void HandleObserver () {
		}
		
		private void UnlimJumpHandler () {
			UnlimJump = true;
		}

		private void TeleportHandler () {
			// Blocks further swipes and jumps, turns gravity off and starts the 1.5 s countdown
			// that Update uses to zero the velocity.
			disableSwipe = true;
			canJump = false;
			
			if (rigidBody != null) {
				rigidBody.useGravity = false;
				rigidBody.isKinematic = false;
			}
			needFreeze = true;
			timeForFreeze = 1.5f;

			HideDirectionObject();
		}

		private void CanRun () {
			// Once swipes are disabled, this path never restores gravity or the collider.
			if (disableSwipe) return;

			canRun = true;
			if (rigidBody != null) rigidBody.useGravity = true;
			SphereCollider sphereCollider = gameObject.GetComponent<SphereCollider>();
			if (sphereCollider != null) sphereCollider.enabled = true;
		}

		void HandleGameSwipe (Vector3 direction) {
			CanRun();
			if (disableSwipe) {
				needHideDirection = true;
				return;
			}
			
			// normalized times magnitude is the original vector, so the line only scales it by
			// impulseCoef.
			direction = direction.normalized*direction.magnitude*impulseCoef;

			Rigidbody r = gameObject.GetComponent<Rigidbody>();
			if (direction.magnitude > maxImpulse) {
				direction = direction.normalized*maxImpulse;
			}
			// This test runs after the cap but before Y is dropped, so a mostly vertical swipe can
			// pass it and still give only a small horizontal impulse.
			if (direction.magnitude <= minImpulse) return;
			direction = new Vector3(direction.x, 0, direction.z);
			Debug.Log("ADD IMPULSE: " + direction.ToString());

			if (r != null) {
                // Clears horizontal speed so the impulse sets the new direction instead of adding
                // to earlier motion; vertical speed is kept.
                r.velocity = new Vector3(0, r.velocity.y, 0);
                r.AddForce(direction, ForceMode.Impulse);
			}

			// For example, an impulse capped at 7 gives a volume of 0.7.
			float volume = direction.magnitude/volumeCollisionMax;
			if (volume > 1) volume = 1;
			
			CommonEvents.OnJustCollision(volume);

			if (directionTransform != null) {
				directionTransform.localScale = new Vector3(1,1,direction.magnitude);
				// The angle to +Z has no sign (0–180), so the angle to −X picks the sign:
				// direction (−1,0,0) gives rightAngle 90 and leftAngle 0, so the yaw is −90.
				float rightAngle = Vector3.Angle(direction, new Vector3(0f,0f,1f));
				float leftAngle = Vector3.Angle(direction, new Vector3(-1f,0f,0f));
				if (leftAngle < 90) {
					directionTransform.localEulerAngles = new Vector3(0, -rightAngle, 0);
				} else {
					directionTransform.localEulerAngles = new Vector3(0, rightAngle, 0);
				}
				// After a swipe, Update starts shrinking the indicator.
				needHideDirection = true;
			}


		}

		void HandleGameSwipeDrag (Vector3 direction) {
			if (disableSwipe) {
				needHideDirection = true;
				return;
			}
			// While dragging, the indicator keeps its full length; shrinking resumes after the
			// swipe.
			needHideDirection = false;
			
			direction = direction.normalized*direction.magnitude*impulseCoef;
			if (direction.magnitude > maxImpulse) {
				direction = direction.normalized*maxImpulse;
			}
			direction = new Vector3(direction.x, 0, direction.z);
			if (directionTransform != null) {
				directionTransform.localScale = new Vector3(1,1,direction.magnitude);
				float rightAngle = Vector3.Angle(direction, new Vector3(0f,0f,1f));
				float leftAngle = Vector3.Angle(direction, new Vector3(-1f,0f,0f));
				if (leftAngle < 90) {
					directionTransform.localEulerAngles = new Vector3(0, -rightAngle, 0);
				} else {
					directionTransform.localEulerAngles = new Vector3(0, rightAngle, 0);
				}
			}

		}

		void Update () {
			if (timeForJumpEnd > 0) {
				timeForJumpEnd -= Time.deltaTime;
			}
			if (needHideDirection) {
				if (directionTransform != null) {
					// Divides the length by 1.1 each frame, so from 7 it takes about 45 frames to
					// drop below 0.1, and then the indicator is hidden.
					if (directionTransform.localScale.z > 0.1f) {
						directionTransform.localScale = new Vector3(1,1,directionTransform.localScale.z/1.1f);
					} else {
						HideDirectionObject();
					}	
				}
			}
			if (needFreeze && timeForFreeze > 0) {
				timeForFreeze -= Time.deltaTime;
				// Runs once, on the frame the countdown crosses zero; after that timeForFreeze
				// stays at or below 0.
				if (timeForFreeze <= 0) {
					//stop player
					if (rigidBody != null) {
						rigidBody.useGravity = false;
						rigidBody.velocity = new Vector3(0,0,0);
					}
				}
			}
		}
		
		// Swipe up - jump
		private void HandleGameJump() {
			CanRun();
			if (disableSwipe) return;
			// With UnlimJump the ball can jump again in mid-air; otherwise it gets one jump until
			// the next collision.
			if (!canJump && !UnlimJump) return;

			Debug.Log("PLAYER JUMP ----------------------");
			timeForJumpEnd = jumpTime;
			canJump = false;
			Rigidbody r = gameObject.GetComponent<Rigidbody>();
			
			// A fixed upward impulse of 6, whatever the swipe.
			Vector3 v = new Vector3(0, 6, 0);
			if (r != null) {
				r.AddForce(v, ForceMode.Impulse);
			}
			CommonEvents.OnJustCollision(1);

			
		}
		
		private void HandleGetJumpEnergy (int e) {
		}

		private void OnCollisionEnter(Collision collision) {
			Debug.Log("PLAYER Collision");
			// Any collision re-arms the jump, walls included.
			canJump = true;

			float volume = 0.5f;
			if (rigidBody != null) {
				volume = rigidBody.velocity.magnitude/volumeCollisionMax;
				Debug.Log("COLLISION VELOCITY " + rigidBody.velocity.ToString() + " -> volume " + volume);
				if (volume > 1) volume = 1;
			}

			bool needPlaySound = false;
			// If the other object's position is more than 0.5 below the ball, the ball counts as
			// landing on top and the sound plays only when it bounces upward faster than 0.2; a
			// side hit always plays it.
			if ((gameObject.transform.position.y-0.5) > collision.transform.position.y) {
			    //check if player fall up on dint
				if (rigidBody != null) {
					if (rigidBody.velocity.y > 0.2) {
						needPlaySound = true;
					}
				}
			} else {
				needPlaySound = true;
			}


			if (needPlaySound) {
			    Debug.Log("PLAY SOUND BALL " + volume);
			    CommonEvents.OnJustCollision(volume);
            } 
		}
	}
}
