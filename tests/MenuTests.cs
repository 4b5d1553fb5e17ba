/*
 * Tests the menu scenes and the order of screens between levels, checking which scene Application
 * reports as loaded after each step. Levels are won through the same game events a player raises:
 * Win sets the current level, collects coins and raises OnTeleport. Builders such as ChapterScene,
 * Box and Calendar assemble only the child objects and prefab fields that the menu components use,
 * looked up by name or by public field. Progress lives in PlayerPrefs and the resource managers,
 * so a test's earlier wins shape what the later screens show.
 */
using System;
using System.Globalization;
using System.Linq;
using Quest1;
using Quest1.GUI;
using Quest1.Level;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static LevelManager Levels { get { return ResourceManagerBehaviour.levelManager; } }
	static string Scene { get { return Application.loadedLevelName; } }

	// a level won through the game: made current, its coins taken by the player, the teleport, the scene left
	static void Win (string id, int coins = -1, float seconds = 1)
	{
		// Set first so that the teleport completes this level and not the current one.
		Levels.SetCurrentLevelID(id);
		Collider player = new GameObject("Player") { tag = "Player" }.AddComponent<SphereCollider>();
		// A coin count of -1 means every coin the level has.
		CoinTrigger[] taken = Enumerable.Range(0, coins < 0 ? (int)Levels.GetLevelData(id).CoinsCount : coins).Select(i => Make<CoinTrigger>("Coin")).ToArray();
		// This frame's length counts toward the level time; 75 seconds gives "1:15" on the
		// complete screen.
		Frames(1, seconds);
		foreach (CoinTrigger c in taken) c.SendMessage("OnTriggerEnter", player);
		CommonEvents.OnTeleport();
		Application.LoadLevel("LevelCompleteScene");
	}

	static void Wins (params string[] ids) { foreach (string id in ids) Win(id); }

	/// <summary>
	/// SetParent with false keeps the child at its local origin under the parent.
	/// </summary>
	static GameObject Child (GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static GameObject With<T> (string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.AddComponent<T>();
		return go;
	}

	static void Tap (Component c) { c.gameObject.SendMessage("OnMouseUpAsButton"); }
	/// <summary>
	/// The flag tells GoToNextLevel that it is clicked from the new-element screen.
	/// </summary>
	static void Next (bool newElementScene = false) { Make<GoToNextLevel>("Next", g => g.IsNewElementScene = newElementScene).OnClick(); }
	/// <summary>
	/// The Text is added during setup so that it exists before T wakes.
	/// </summary>
	static Text UI<T> () where T : Component { return Make<T>(typeof(T).Name, x => x.gameObject.AddComponent<Text>()).GetComponent<Text>(); }
	static void Label () { Make<LabelLocalization>("Label", l => { l.Key = "Next"; l.gameObject.AddComponent<Text>(); }); }
	/// <summary>
	/// Strips the "(Clone)" suffix so instantiated prefabs compare by their prefab names.
	/// </summary>
	static string[] Names (Transform t) { return t.Cast<Transform>().Select(c => c.name.Replace("(Clone)", "")).ToArray(); }

	/// <summary>
	/// The chapter prefab gets the child names the creator looks up: Sphere, Available/Digit,
	/// NotAvailable/Cost and FirstLevelObject. The background gets the layers "1" and "2".
	/// </summary>
	static ChapterButtonsCreator ChapterScene ()
	{
		GameObject chapter = With<Animator>("Chapter"), sphere = Child(chapter, "Sphere"), back = new GameObject("Background");
		chapter.AddComponent<ChapterSelectionBoxButton>();
		sphere.AddComponent<MeshRenderer>();
		Child(Child(sphere, "Available"), "Digit").AddComponent<MeshFilter>();
		Child(Child(sphere, "NotAvailable"), "Cost");
		Child(sphere, "FirstLevelObject");
		Child(back, "1").AddComponent<SpriteRenderer>();
		Child(back, "2").AddComponent<SpriteRenderer>();
		ChapterButtonsCreator m = Make<ChapterButtonsCreator>("Chapters", c =>
		{
			c.ChapterPrefab = chapter;
			c.Background = back;
			c.CoinPrefab = new GameObject("Coin");
			c.CoinAbsencePrefab = new GameObject("NoCoin");
			c.DigitPrefab = With<MeshFilter>("Digit");
			// One mesh per digit 0 to 9, so the shown digit can be identified by the mesh
			// instance.
			c.DigitMeshs = Enumerable.Range(0, 10).Select(i => new Mesh()).ToArray();
			c.SphereNotAvailableMaterial = new Material("Closed");
			c.PrevBtn = With<Button>("Prev");
			c.NextBtn = With<Button>("Next");
		});
		Frames(1);
		return m;
	}

	static Sprite Back (ChapterButtonsCreator m, string layer) { return m.Background.transform.Find(layer).GetComponent<SpriteRenderer>().sprite; }

	static LevelSelectionBoxButton Box (string level)
	{
		return Make<LevelSelectionBoxButton>("Level", b =>
		{
			b.Level = level;
			b.DisableMaterial = new Material("Off");
			b.BordersObject = new GameObject("Borders");
			// Borders start hidden so a test can see that completion switches them on.
			b.BordersObject.SetActive(false);
			b.gameObject.AddComponent<Animator>();
			b.gameObject.AddComponent<MeshRenderer>();
		});
	}

	static CalendarDatesPanel Calendar ()
	{
		// Each day prefab carries a DayLevelButton and a "Number" child Text.
		Func<string, GameObject> day = name =>
		{
			GameObject d = With<Button>(name);
			d.AddComponent<DayLevelButton>();
			Child(d, "Number").AddComponent<Text>();
			return d;
		};
		CalendarDatesPanel panel = Make<CalendarDatesPanel>("Dates", p =>
		{
			p.CompletedDateButton = day("Completed");
			p.DefaultDateButton = day("Past");
			p.DisableDateButton = day("Disabled");
			p.TodayDateButton = day("Today");
			p.MonthText1 = With<Text>("Month1");
			p.MonthText2 = With<Text>("Month2");
		});
		Frames(1);
		return panel;
	}

	static void AssertMonth (CalendarDatesPanel panel, DateTime month)
	{
		// The title uses the current culture's month name, and the panel has one child per day of
		// that month.
		string title = month.ToString("MMMM yyyy");
		Assert.Equal(new[] { title, title }, new[] { panel.MonthText1, panel.MonthText2 }.Select(t => t.GetComponent<Text>().text));
		Assert.Equal(DateTime.DaysInMonth(month.Year, month.Month), panel.transform.childCount);
	}

	[Fact]
	public void MainMenuButtonsOpenTheirScenesAndBackSavesThePickedCharacter ()
	{
		ContinueButton menu = Make<ContinueButton>("Menu");
		menu.Click();
		Assert.Equal("ChapterSelectScene", Scene);
		menu.DailyLvlClick();
		Assert.Equal("CalendarScene", Scene);

		Analitics.Enabled = true;
		GoogleAnalyticsV3.hits.Clear();
		Make<SelectCharacterButtons>("Characters").SelectCharacterButton_Click();
		// The second opening sends no second first-opening hit.
		Make<SelectCharacterButtons>("Characters").SelectCharacterButton_Click();
		Assert.Equal("SelectCharacterScene", Scene);
		Assert.Single(GoogleAnalyticsV3.hits, h => h.Contains("Первое открытие сцены выбора персонажа"));

		ResourceManagerBehaviour.characterManager.SetCurrentCharacterID("2_1");
		CharacterButtonsCreator buttons = Make<CharacterButtonsCreator>("Buttons", b => b.CharacterPrefab = new GameObject("Character"));
		Frames(1);
		buttons.PickCharacter("1");
		// Going back to the menu stores the character picked on the screen, replacing the current
		// "2_1".
		Make<SelectCharacterButtons>("Back", s => s.charactersButtons = buttons).BackToMenu_Click();
		Assert.Equal("MainScene", Scene);
		Assert.Equal("1", ResourceManagerBehaviour.characterManager.GetCurrentCharacterID());
	}

	[Fact]
	public void ChapterSelectShowsEachChapterStartsOnTheNewOneAndOpensAnAvailableOne ()
	{
		// After chapter 1 is finished, the chapter screen starts on chapter index 1 and clears
		// both flags for the new chapter.
		Wins("1_1", "1_2", "1_3", "1_4", "1_5");
		ChapterButtonsCreator m = ChapterScene();
		Assert.Equal(5, m.transform.childCount);
		Assert.Equal(1, m.CurrentChapter);
		Assert.Equal(0, PlayerPrefs.GetInt("NewChapterAvailable") + PlayerPrefs.GetInt("ShowNextChapter"));

		Transform first = m.transform.GetChild(0).Find("Sphere"), third = m.transform.GetChild(2).Find("Sphere");
		string[] coins = Names(first);
		// Across chapter 1's sphere, 10 coin markers are filled and 8 are empty.
		Assert.Equal(new[] { 10, 8 }, new[] { coins.Count(n => n == "Coin"), coins.Count(n => n == "NoCoin") });
		Assert.Same(m.DigitMeshs[1], first.Find("Available/Digit").GetComponent<MeshFilter>().mesh);
		Assert.True(first.Find("FirstLevelObject").gameObject.activeSelf);
		Assert.False(third.Find("Available").gameObject.activeSelf || third.Find("FirstLevelObject").gameObject.activeSelf);
		Assert.Same(m.SphereNotAvailableMaterial, third.GetComponent<MeshRenderer>().material);
		// The third chapter's cost is shown with the digits 2 and 0.
		Assert.Equal(new[] { m.DigitMeshs[2], m.DigitMeshs[0] }, third.Find("NotAvailable/Cost").Cast<Transform>().Select(d => d.GetComponent<MeshFilter>().mesh));

		Sprite chapter1 = Resources.Load<Sprite>("Backgrounds/chapter_1"), chapter2 = Resources.Load<Sprite>("Backgrounds/chapter_2");
		// While crossfading, layer "1" already shows chapter 2 and layer "2" still shows chapter
		// 1; after 100 frames both show chapter 2.
		Assert.Equal(new[] { chapter2, chapter1 }, new[] { Back(m, "1"), Back(m, "2") });
		Frames(100);
		Assert.Equal(new[] { chapter2, chapter2 }, new[] { Back(m, "1"), Back(m, "2") });

		// Tapping the unavailable third chapter loads LevelCompleteScene; tapping the available
		// second one opens its levels.
		Tap(third);
		Assert.Equal("LevelCompleteScene", Scene);
		Tap(m.transform.GetChild(1));
		Assert.Equal("2", ResourceManagerBehaviour.chapterManager.GetCurrentChapterID());
		Assert.Equal("LevelSelectScene", Scene);
	}

	[Fact]
	public void ChapterSelectMovesWithinTheChaptersAndTheScenesPickByTheCurrentChapter ()
	{
		ChapterButtonsCreator m = ChapterScene();
		Button prev = m.PrevBtn.GetComponent<Button>(), next = m.NextBtn.GetComponent<Button>();
		// At index 0 PrevChapter stays put and disables Prev.
		m.PrevChapter();
		Assert.Equal(0, m.CurrentChapter);
		Assert.False(prev.interactable);
		Assert.True(next.interactable);
		Frames(1, 0.5f);
		CommonEvents.OnGameSwipe(CommonEvents.SwipeType.Left);
		// The second left swipe, in the same half second as the first, does not move again.
		CommonEvents.OnGameSwipe(CommonEvents.SwipeType.Left);
		Assert.Equal(1, m.CurrentChapter);
		Frames(1, 0.5f);
		CommonEvents.OnGameSwipe(CommonEvents.SwipeType.Right);
		Assert.Equal(0, m.CurrentChapter);
		// Six NextChapter calls stop at index 4, the last of the five chapters, where Next is
		// disabled.
		for (int i = 0; i < 6; i++) m.NextChapter();
		Assert.Equal(4, m.CurrentChapter);
		Assert.True(prev.interactable);
		Assert.False(next.interactable);

		ResourceManagerBehaviour.chapterManager.SetCurrentChapterID("3");
		Application.LoadLevel("ChapterSelectScene");
		// Current chapter "3" opens the scene at index 2.
		Assert.Equal(2, ChapterScene().CurrentChapter);
		TextureSelectorManager textures = Make<TextureSelectorManager>("Textures", t => { Child(t.gameObject, "Default").SetActive(false); Child(t.gameObject, "Winter").SetActive(false); });
		LevelBoxButtonMaterials boxes = Make<LevelBoxButtonMaterials>("Boxes", b =>
		{
			b.Material3 = new Material("Winter");
			for (int i = 1; i <= 8; i++) typeof(LevelBoxButtonMaterials).GetField("Button" + i).SetValue(b, With<MeshRenderer>("Box"));
		});
		Frames(1);
		// Chapter 3 shows the Winter textures and gives all eight level boxes Material3.
		Assert.True(textures.transform.Find("Winter").gameObject.activeSelf);
		Assert.False(textures.transform.Find("Default").gameObject.activeSelf);
		Assert.All(Enumerable.Range(1, 8), i => Assert.Same(boxes.Material3, ((GameObject)typeof(LevelBoxButtonMaterials).GetField("Button" + i).GetValue(boxes)).GetComponent<MeshRenderer>().material));
	}

	[Fact]
	public void LevelSelectShowsProgressAndOpensAnAvailableLevel ()
	{
		// Winning 1_1 with 2 coins makes box 1 completed, box 2 available and box 3 closed.
		Win("1_1", 2);
		LevelSelectionBoxButton won = Box("1"), open = Box("2"), closed = Box("3");
		LevelButtonCoinsPanel coins = Make<LevelButtonCoinsPanel>("Coins", p => { p.CoinPrefab = new GameObject("Coin"); p.CoinAbsencePrefab = new GameObject("NoCoin"); });
		coins.transform.SetParent(won.transform, false);
		SpriteRenderer back = Make<LevelSelectionBackground>("Back", b => b.gameObject.AddComponent<SpriteRenderer>()).GetComponent<SpriteRenderer>();
		WorldMapProgressBar bar = Make<WorldMapProgressBar>("Map", w =>
		{
			w.chapterId = "1";
			w.BallDisable = new Sprite();
			w.StarDisable = new Sprite();
			for (int i = 1; i <= 8; i++) typeof(WorldMapProgressBar).GetField("p" + i).SetValue(w, With<Image>("Point"));
		});
		Frames(1);
		Assert.True(won.BordersObject.activeSelf);
		Assert.False(open.BordersObject.activeSelf);
		// The available box keeps no material of its own, while the closed one gets
		// DisableMaterial.
		Assert.Null(open.GetComponent<MeshRenderer>().material);
		Assert.Same(closed.DisableMaterial, closed.GetComponent<MeshRenderer>().material);
		Assert.Equal(new[] { "Coin", "Coin", "NoCoin" }, Names(coins.transform));
		Assert.Same(Resources.Load<Sprite>("Backgrounds/chapter_1"), back.sprite);
		// Map point 1 keeps its sprite, points 2 to 7 get BallDisable and point 8 gets
		// StarDisable.
		Assert.Equal(new[] { null, bar.BallDisable, bar.BallDisable, bar.BallDisable, bar.BallDisable, bar.BallDisable, bar.BallDisable, bar.StarDisable },
			Enumerable.Range(1, 8).Select(i => ((GameObject)typeof(WorldMapProgressBar).GetField("p" + i).GetValue(bar)).GetComponent<Image>().sprite));

		Tap(closed);
		Assert.Equal("LevelCompleteScene", Scene);
		Tap(open);
		Assert.Equal("1_2", Levels.GetCurrentLevelID());
		Assert.Equal("GameScene", Scene);
	}

	[Fact]
	public void ALevelWithANewElementShowsItOnceAndItsScreenGoesOnToTheGame ()
	{
		Wins("1_1", "1_2", "1_3", "1_4");
		// A static flag; the tap below goes through the new-element screen first.
		NewElements.LoadFromPrevLevel = true;
		LevelSelectionBoxButton box = Box("5");
		Frames(1);
		Tap(box);
		Assert.Equal("NewElementScene", Scene);
		Next(true);
		Assert.Equal("1_5", Levels.GetCurrentLevelID());
		Assert.Equal("GameScene", Scene);

		Application.LoadLevel("LevelSelectScene");
		LevelSelectionBoxButton again = Box("5");
		Frames(1);
		// The element has now been shown, so the second tap goes straight to the game.
		Tap(again);
		Assert.Equal("GameScene", Scene);
	}

	[Fact]
	public void TheNewElementScreenShowsTheElementNamedInTheDeviceLanguage ()
	{
		Levels.SetCurrentLevelID("1_4");
		Next();
		Assert.Equal("NewElementScene", Scene);
		Label();
		NewElementPreviewContainer preview = Make<NewElementPreviewContainer>("Preview");
		// The UI culture is process-wide, so it is restored in finally even if an assertion fails.
		CultureInfo language = CultureInfo.CurrentUICulture;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
			Text russian = UI<NewElementText>();
			Frames(1);
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			Text other = UI<NewElementText>();
			// A language with no Russian text falls back to the English name.
			Frames(1);
			Assert.Equal(new[] { "Saw" }, Names(preview.transform));
			Assert.Equal("Циркулярная пила", russian.text);
			Assert.Equal("Circular saw", other.text);
		}
		finally
		{
			CultureInfo.CurrentUICulture = language;
		}
	}

	[Fact]
	public void LevelCompleteCountsUpTheTimeThenFillsTheStars ()
	{
		Win("3_4", 2, 75);
		LevelCompleteScore.StartAnimation = false;
		int coinEvents = 0;
		CommonEvents.CoinTrigger += () => coinEvents++;
		Label();
		Text number = UI<LevelCompleteNumberText>(), time = UI<LevelCompleteTime>(), score = UI<LevelCompleteScore>();
		Frames(10, 0.1f);
		// After 1 second the stars are still empty and no coin sound has been raised.
		Assert.EndsWith(": ☆ ☆ ☆ ", score.text);
		Assert.Equal(0, coinEvents);
		Frames(50, 0.1f);
		Assert.Equal("4/8", number.text);
		Assert.EndsWith(": 1:15", time.text);
		// By 6 seconds the level number, time and two stars are shown, and one CoinTrigger is
		// raised per filled star.
		Assert.EndsWith(": ★ ★ ☆ ", score.text);
		Assert.Equal(2, coinEvents);
	}

	[Fact]
	public void AfterAChapterOneLevelTheNextOneStarts ()
	{
		Win("1_1");
		Next();
		Assert.Equal("1_2", Levels.GetCurrentLevelID());
		Assert.Equal("GameScene", Scene);
	}

	[Fact]
	public void AfterALevelTheCalendarANewElementOrTheQuestionComesFirstOnce ()
	{
		// After a daily level, the next screen is the calendar.
		Levels.SetCurrentLevelID("day_2");
		Next();
		Assert.Equal("CalendarScene", Scene);
		Win("1_4");
		Next();
		Assert.Equal("NewElementScene", Scene);
		Next();
		Assert.Equal("1_5", Levels.GetCurrentLevelID());
		// After 2_8, the question screen comes before level select.
		Win("2_8", 0);
		Next();
		Assert.Equal("QuestionScene", Scene);
		Next();
		Assert.Equal("LevelSelectScene", Scene);
	}

	[Fact]
	public void AfterTheLevelThatOpensAChapterTheChapterScreensFollow ()
	{
		Wins("1_1", "1_2", "1_3", "1_4", "1_5");
		Next(); // 1_6's new element comes first
		Next();
		Assert.Equal("ChapterOpenedScene", Scene);
		Make<OpenedChapterFormCanvas>("Opened");
		Frames(1);
		// Showing the opened-chapter screen clears the menu's new-chapter flag.
		Assert.Equal(0, PlayerPrefs.GetInt("NewChapterAvailable_menu"));
		Wins("1_6", "1_7", "1_8");
		Next();
		// After 1_8 the chapter screen follows; after 2_1 the next screen is level select.
		Assert.Equal("ChapterSelectScene", Scene);
		Win("2_1", 0);
		Next();
		Assert.Equal("LevelSelectScene", Scene);
	}

	[Fact]
	public void AfterTheLastChapterTheDailyChapterIsNotOpenedAsTheNextOne ()
	{
		ResourceManagerBehaviour.chapterManager.SetCurrentChapterID("5");
		Win("5_8", 0);
		Next();
		Assert.Equal("LevelSelectScene", Scene);
	}

	[Fact]
	public void TheCalendarLaysOutAMonthOfDailyLevelsBackToJune2016 ()
	{
		Win("day_1");
		CalendarDatesPanel panel = Calendar();
		// Two hundred PrevMonth calls stop at June 2016.
		for (int i = 0; i < 200; i++) panel.PrevMonth();
		AssertMonth(panel, new DateTime(2016, 6, 1));
		Transform[] days = panel.transform.Cast<Transform>().ToArray();
		Assert.Equal(Enumerable.Range(1, 30).Select(d => d.ToString()), days.Select(d => d.GetComponentInChildren<Text>().text));
		// Day 1 (won) shows Completed, day 2 Disabled with no level, and day 15 Past.
		Assert.Equal(new[] { "Completed", "Disabled", "Past" }, Names(panel.transform).Where((n, i) => i == 0 || i == 1 || i == 14));
		Assert.Null(days[1].GetComponent<DayLevelButton>().DayLevelID);
		Assert.Equal(new Vector3(90, -318, 0), ((RectTransform)days[29]).anchoredPosition3D);

		// Clicking day 15 starts its level, day_2, in the game.
		days[14].GetComponent<DayLevelButton>().OnClick();
		Assert.Equal("day_2", Levels.GetCurrentLevelID());
		Assert.Equal("GameScene", Scene);
	}

	[Fact]
	public void TheCalendarShowsTodaysAndLaterLevelsAndStopsAtThisMonth ()
	{
		DateTime today = DateTime.Today, tomorrow = today.AddDays(1);
		// Dates are written in invariant yyyy-MM-dd form, giving day_3 today's date and day_4
		// tomorrow's.
		ResourceManagerBehaviour.resourceManager.SetResourceParamString("level", "day_3", "date", today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		ResourceManagerBehaviour.resourceManager.SetResourceParamString("level", "day_4", "date", tomorrow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
		CalendarDatesPanel panel = Calendar();
		// Two hundred NextMonth calls stop at the current month.
		for (int i = 0; i < 200; i++) panel.NextMonth();
		AssertMonth(panel, today);
		Transform day = panel.transform.GetChild(today.Day - 1);
		Assert.Equal("Today(Clone)", day.name);
		Assert.Equal("day_3", day.GetComponent<DayLevelButton>().DayLevelID);
		// When tomorrow falls in the next month, this panel has no cell for it.
		if (tomorrow.Month != today.Month) return;
		day = panel.transform.GetChild(today.Day);
		Assert.Equal("Disabled(Clone)", day.name);
		Assert.Equal("day_4", day.GetComponent<DayLevelButton>().DayLevelID);
	}
}
