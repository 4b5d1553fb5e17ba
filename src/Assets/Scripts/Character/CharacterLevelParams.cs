using UnityEngine;
using System.Collections.Generic;

namespace Quest1.Character {
    /// <summary>
    /// Параметры измученного по сути
    /// уровнем пресонажа
    /// </summary>
    public class CharacterLevelParams : MonoBehaviour {

        /// <summary>
        /// This is not created here and stays null until something assigns it.
        /// </summary>
        public Dictionary<string, object> Parameters;

        void Start () {

        }
    }
}
