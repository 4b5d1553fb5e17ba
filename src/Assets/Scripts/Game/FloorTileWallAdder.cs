/*
 * Adds walls around the outer edges of a generated floor. Each tile records the grid cell or cells
 * it covers in one static list shared by all instances, keyed by world x and z. Once every tile is
 * recorded, CreateWall checks the four neighbouring cells of a tile and places a wall on each side
 * that has no recorded neighbour. Reload has to clear the list before a new field is placed, and
 * every SavePosition call has to come before any CreateWall call.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorTileWallAdder : MonoBehaviour {

	/// <summary>
	/// Shared across all tiles and kept between fields until Reload. Vector2.x holds world x and
	/// Vector2.y holds world z.
	/// </summary>
	static List<Vector2> objPositions = new List<Vector2>();
	public bool TwoCellsPrefab;
	/// <summary>
	/// Stops this tile from getting walls, but its cells are still recorded, so they still count as
	/// neighbours for other tiles.
	/// </summary>
	public bool HiddenWalls;

	public static void Reload () {
		objPositions.Clear();
	}

	public void SavePosition ( float containerRotate ) {
		objPositions.Add ( new Vector2 ( 
				           gameObject.transform.position.x, 
				           gameObject.transform.position.z ) );

		// A two-cell tile also records its second cell. For a tile at (3,5), r=90 or 270 adds
		// (3,4), and any other angle adds (4,5). The check uses exact equality, so -90 falls to
		// the else branch.
		if (TwoCellsPrefab) {
			if ( (containerRotate == 90) || (containerRotate == 270) ) {
				objPositions.Add ( new Vector2 ( 
				                     gameObject.transform.position.x, 
				                     gameObject.transform.position.z - 1 ) );
			} else {
				objPositions.Add ( new Vector2 ( 
				                     gameObject.transform.position.x + 1, 
				                     gameObject.transform.position.z ) );
			}
		}
	}

	public void CreateWall () {
		if ( HiddenWalls ) {
			return;
		}

		// The cast truncates toward zero, so tiles are expected to sit on whole-number
		// coordinates.
		int x = (int)gameObject.transform.position.x;
		int y = (int)gameObject.transform.position.z;

		bool left = false;
		bool right = false;
		bool up = false;
		bool down = false;
		
		// This is a linear scan over every recorded cell. For a two-cell tile, only the neighbours
		// of its main cell are checked.
		foreach ( Vector2 pos in objPositions ) {
			int xPos = (int)pos.x;
			int yPos = (int)pos.y;

			if ( (xPos == x - 1) && (yPos == y)) {
				left = true;
			}

			if ( (xPos == x + 1) && (yPos == y)) {
				right = true;
			}

			if ( (xPos == x) && (yPos == y - 1) ) {
				down = true;
			}
			
			if ( (xPos == x ) && (yPos == y + 1) ) {
				up = true;
			}
		}

		// Angle to side: 0 is -x, 180 is +x, 90 is +z and 270 is -z.
		if (!left) CreateWall( 0 );
		if (!right) CreateWall( 180 );
		if (!up) CreateWall( 90 );
		if (!down) CreateWall( 270 );
	}

	private void CreateWall ( int angle ) {
		GameObject wall = Instantiate( 
			Resources.Load<GameObject>("Prefabs/Game/Floor1/FloorWall1") );

		wall.transform.parent = gameObject.transform;
		// The shift falls in [-0.005, 0.005), so neighbouring walls stand at slightly different
		// heights. An angle that matches no branch leaves the wall at its prefab placement.
		float shift = ( Random.value - 0.5f ) / 100;

		if ( angle == 0 || angle == -360 ) {
			wall.transform.Rotate( new Vector3( 0, -90, 0 ) );
			wall.transform.localPosition = new Vector3( -0.75f, 0.2f + shift, 0 );
		}

		if ( angle == 90 || angle == -270 ) {
			wall.transform.Rotate( new Vector3( 0, 0, 0 ) );
			wall.transform.localPosition = new Vector3( 0, 0.2f + shift, 0.75f );
		}

		if ( angle == 180 || angle == -180 ) { 
			wall.transform.Rotate( new Vector3( 0, 90, 0 ) );
			wall.transform.localPosition = new Vector3( 0.75f, 0.2f + shift, 0 );
		}

		if ( angle == 270 || angle == -90 ) { 
			wall.transform.Rotate( new Vector3( 0, -180, 0 ) );
			wall.transform.localPosition = new Vector3( 0, 0.2f + shift, -0.75f );
		}
	}
}
