/*
 * Static helpers for a jump counter stored in PlayerPrefs under "JumpsCount", which starts at 5
 * the first time it is read. The character checks always return false.
 */
using UnityEngine;


public class AssetManager {
	public AssetManager () {}

	public static bool HasCharacter1 () {
		return false;
	}

	public static bool HasCharacter2 () {
		return false;
	}

	public static bool HasCharacter3 () {
		return false;
	}

	public static bool HasCharacter4 () {
		return false;
	}

	public static int GetJumpsCount () {
		if (!PlayerPrefs.HasKey("JumpsCount")) {
			PlayerPrefs.SetInt("JumpsCount", 5);
			PlayerPrefs.Save();
		}

		return PlayerPrefs.GetInt("JumpsCount");
	}

	public static void UseJump () {
		int count = GetJumpsCount();
		PlayerPrefs.SetInt("JumpsCount", count-1);
		PlayerPrefs.Save();
	}

	private static void AddJumps ( int count ) {
		int jumps = GetJumpsCount();
		jumps += count;
		PlayerPrefs.SetInt("JumpsCount", jumps);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// AddJumpsCount1set adds 5 jumps and AddJumpsCount2set adds 10.
	/// </summary>
	public static void AddJumpsCount1set () {
		AddJumps(5);
	}

	public static void AddJumpsCount2set () {
		AddJumps(10);
	}

	/// <summary>
	/// Returns true only when "HasUnlimJump" is stored as 1.
	/// </summary>
	public static bool HasInfiniteJumps () {
		return PlayerPrefs.HasKey("HasUnlimJump") ? PlayerPrefs.GetInt("HasUnlimJump") == 1 : false;
	}
}
