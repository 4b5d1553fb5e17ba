using UnityEngine;
using Quest1.GUI;

namespace Quest1.Character {
    public class CharacterFallDownController : MonoBehaviour {

		/// <summary>
		/// Смотрит Персонаж.Трансформ.Позиция.У  стало Меньше чем это число
		/// То типа уронили
		/// </summary>
		public static float FallDownY = -4;

        /// <summary>
        /// Чобы не счиать сообщение больше одного раза
        /// </summary>
        private bool firstFallDown = true;

		// Update is called once per frame
		public void Update () {
            // Nothing here sets this back, so each component reports a fall only once.
            if (!firstFallDown) return;
            if ((gameObject.transform.position.y) < FallDownY) {

               CharacterMotions.UnlimJump = false;
			
			    CommonEvents.OnShowMessage(Quest1.GUI.MessageDictionary.GetMessage(Quest1.GUI.MessageType.CharacterFallDown));
				
                CommonEvents.OnCharacterFallDown();
                firstFallDown = false;
				
				
				// Кейс «Падение»:
				// Значение = Номер уровня, Дополнительные параметры: позиция блока Х, позиция блока Z
				Analitics.Provider.LogEvent("Игровые события", "Падение на уровнях", string.Format("Уровень {0}", ResourceManagerBehaviour.levelManager.GetCurrentLevelID()), 0);
				// The fall test uses world y, but this log records local x and z.
				string dopInfo = string.Format("Уровень {0} смещение:. {1}:{2}", ResourceManagerBehaviour.levelManager.GetCurrentLevelID(), (int)gameObject.transform.localPosition.x, (int)gameObject.transform.localPosition.z);
				Analitics.Provider.LogEvent("Игровые события", "Где падают на уровне", dopInfo, 0);
				Debug.Log(dopInfo);

            }
		}
	
	}
}
