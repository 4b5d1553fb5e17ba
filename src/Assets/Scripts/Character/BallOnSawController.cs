using UnityEngine;
using Quest1.GUI;

namespace Quest1.Character {
    public class BallOnSawController : MonoBehaviour {

		public ParticleSystem _particalSystem;
		// Use this for initialization
		void Start () {
        }
	
		// Update is called once per frame
		void Update () {
		
		}

		/// <summary>
		/// Уничтожаем шар
		/// </summary>
		public void DestroyBall(GameObject Obj) {
			 			
			    // This is cleared before the fall-down event is raised, so its handlers already
			    // see it off.
			    CharacterMotions.UnlimJump = false;
			
			    CommonEvents.OnShowMessage(MessageDictionary.GetMessage(MessageType.CharacterFallDown));
				
                CommonEvents.OnCharacterFallDown();			
				
				// Кейс «Падение»:
				// Значение = Номер уровня, Дополнительные параметры: позиция блока Х, позиция блока Z
				Analitics.Provider.LogEvent("Игровые события", "Пиление на уровнях", string.Format("Уровень {0}", ResourceManagerBehaviour.levelManager.GetCurrentLevelID()), 0);
				// The offset is this saw's local position, truncated toward zero: x -0.5, z 3.9
				// logs as "0:3".
				string dopInfo = string.Format("Уровень {0} смещение:. {1}:{2}", ResourceManagerBehaviour.levelManager.GetCurrentLevelID(), (int)gameObject.transform.localPosition.x, (int)gameObject.transform.localPosition.z);
				Analitics.Provider.LogEvent("Игровые события", "Где пилятся на уровне", dopInfo, 0);
				Debug.Log(dopInfo);

				// Obj must not be null. The direction object is hidden only if Obj has a
				// BallMotion.
				BallMotion ball = Obj.GetComponent<BallMotion>();
				if (ball != null) {
                            ball.HideDirectionObject();
				}
                Obj.SetActive(false);
                if (_particalSystem != null) _particalSystem.Play();
		}
	} 
}
