/*
 * Holds the raw parameter dictionary of one field cell, which the field generator fills in.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Quest1.Location
{
	public class LocationCellParams : MonoBehaviour {

		public Dictionary<string, object> Parameters;
		
		void Start () {}

	}
}
