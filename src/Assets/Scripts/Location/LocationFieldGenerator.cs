/*
 * Builds a location's field from the "field/cells" list in its data. Each cell entry is turned
 * into a prefab instance under this object, then placed, rotated and given its parameters. The
 * tile's position is recorded for wall building, and its FloorBreakDown is turned off when s is 1.
 * A second pass adds walls only after every position has been recorded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Quest1.Location
{
	public class LocationFieldGenerator : MonoBehaviour {
		public string location_id;
		
		public void GenarateField() {
			if (ResourceManagerBehaviour.locationManager != null) {
				LocationManager.LocationData location_data = 
					ResourceManagerBehaviour.locationManager.GetLocationData(location_id);

				// The positions are cleared before the location data is checked, so walls from an
				// earlier field never affect this one.
				FloorTileWallAdder.Reload();

				if (location_data != null) {
					List<object> field_cells = location_data.GetValue("field/cells", (List<object>)null);

					if (field_cells != null) {
						List<GameObject> cell_list = new List<GameObject>();

						foreach(object cell in field_cells) {
							// Entries that are not dictionaries are skipped.
							if (cell is Dictionary<string, object>) {

								Dictionary<string, object> cell_object = (Dictionary<string, object>)cell;

								// Any coordinate that is missing defaults to 0. The entry's z
								// becomes world z, which the wall adder uses as the grid row.
								double x = global::Common.Managers.ResourceDownloadManager.GetValueDouble(cell_object, "x", 0);
								double z = global::Common.Managers.ResourceDownloadManager.GetValueDouble(cell_object, "z", 0);
								double y = global::Common.Managers.ResourceDownloadManager.GetValueDouble(cell_object, "y", 0);
								double r = global::Common.Managers.ResourceDownloadManager.GetValueDouble(cell_object, "r", 0);
								// This is true only when s equals exactly 1.
								bool s = global::Common.Managers.ResourceDownloadManager.GetValueDouble(cell_object, "s", 0) == 1;

								string ob = global::Common.Managers.ResourceDownloadManager.GetValueString(cell_object, "o");

								Debug.Log(ob);

								// A missing "o" skips the cell. A path with no prefab throws,
								// which stops generation before any walls are built.
								if (ob != null) {
									GameObject new_cell = LoadObjectAndSetParent(ob);

									if (new_cell != null) {
										cell_list.Add(new_cell);

										// The position is set before SavePosition, which reads
										// transform.position.
										new_cell.transform.position = new Vector3((float)x, (float)y, (float) z);
										// The rotation goes to the "Container" child when one
										// exists. The cell root then keeps its axes, and
										// CreateWall's local wall offsets depend on those axes.
										RotateContainerObject( new_cell, new Vector3(0, (float)r, 0) );

										LocationCellParams cell_params = new_cell.GetComponent<LocationCellParams>();
										if (cell_params != null) {
											cell_params.Parameters = cell_object;
										}

										FloorTileWallAdder wall_adder = new_cell.GetComponent<FloorTileWallAdder>();
										if (wall_adder != null) {
											wall_adder.SavePosition( (float)r ); // Запоминаем позицию
										}

										if (s) {
											Quest1.Level.FloorBreakDown breakDown = new_cell.GetComponent<Quest1.Level.FloorBreakDown>();

											if (breakDown != null) {
												breakDown.enabled = false;
											}
										}
									}
								}
							}
						}

						// This second pass needs every cell position, so walls appear only on true
						// outer edges.
						foreach( GameObject cell in cell_list ) {
							FloorTileWallAdder wall_adder = cell.GetComponent<FloorTileWallAdder>();

							if (wall_adder != null) {
								wall_adder.CreateWall(); // создаем стены
							}
						}
					}
				}
			}
		}

		private void RotateContainerObject ( GameObject parent, Vector3 v ) {
			GameObject container = parent;
			
			// Only direct children are searched. If none is named "Container", the cell itself is
			// rotated.
			foreach( Transform o in parent.transform ) {
				if (o.transform.name == "Container") {
					container = o.gameObject;
					break;
				}
			}
			
			container.transform.Rotate(v);
		}

		private GameObject LoadObjectAndSetParent( string loadPath ) {
			GameObject prefab = Resources.Load<GameObject>(loadPath);
			var obj = prefab == null ? null : Instantiate( prefab );
			
			if (obj == null) {
				throw new ArgumentNullException("Can't find prefab " + loadPath);
			}
			
			obj.transform.parent = gameObject.transform;
			
			return obj;
		}
	}
}
