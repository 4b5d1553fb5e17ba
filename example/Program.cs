// The start: does what the Unity player does and no more. It makes the start object with
// ResourceManagerBehaviour, runs a few frames, and prints what the game loaded.
using System;
using Quest1;
using Quest1.Character;
using Quest1.Level;
using UnityEngine;

public static class Program
{
	public static void Main ()
	{
		GameObject start = new GameObject("ResourceManager");
		start.AddComponent<ResourceManagerBehaviour>();
		for (int i = 0; i < 3; i++)
			Host.Frame(1 / 60f);

		Console.WriteLine("Chapters:");
		foreach (ChapterManager.ChapterData chapter in ResourceManagerBehaviour.chapterManager.GetAllChaptersData())
			Console.WriteLine("  {0,-4} cost {1,3}  {2,-9}  coins {3}/{4}", chapter.Id, chapter.Cost,
				chapter.Available ? "available" : "locked", chapter.CoinsUserMaxCount, chapter.CoinsCount);

		string chapterId = ResourceManagerBehaviour.chapterManager.GetCurrentChapterID();
		Console.WriteLine("Levels of chapter {0}:", chapterId);
		foreach (LevelManager.LevelData level in ResourceManagerBehaviour.levelManager.GetChapterLevelsData(chapterId))
			Console.WriteLine("  {0,-4} {1,-9}  {2}", level.Id,
				ResourceManagerBehaviour.levelManager.IsLevelAvailable(level.Id) ? "available" : "locked",
				level.Completed ? "completed" : "");

		CharacterManager.CharacterData character = ResourceManagerBehaviour.characterManager.GetCurrentCharacterData();
		Console.WriteLine("Character: {0} ({1})", character.Id, character.Name);

		ResourceManagerBehaviour.resourceManager.StopToCheckNewConfig();
	}
}
