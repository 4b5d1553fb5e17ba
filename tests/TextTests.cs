/*
 * Covers localized labels and messages, the age question and rating panels, the FPS limiter and
 * viewer, swipe hints and sprite cropping. Each test starts in US English and collects every
 * `ShowMessage` text into `shown`. `Dispose` restores the UI culture and the static button name so
 * no test changes another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Common.Utils;
using Quest1;
using Quest1.Character;
using Quest1.Common;
using Quest1.GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TextTests : GameTest
{
	readonly CultureInfo culture = CultureInfo.CurrentUICulture;
	readonly List<string> shown = new List<string>();

	public TextTests ()
	{
		Lang("en-US");
		CommonEvents.ShowMessage += shown.Add;
	}

	public override void Dispose ()
	{
		// The culture is global to the process, so it is put back to the value captured when the
		// test was built.
		CultureInfo.CurrentUICulture = culture;
		QuestionOldCheckButton.ButtonName = null;
		base.Dispose();
	}

	static void Lang (string name) { CultureInfo.CurrentUICulture = new CultureInfo(name); }

	static Text Label<T> (Action<T> setup = null) where T : MonoBehaviour
	{
		// Each label gets a `Text` before the optional setup runs, so the component under test has
		// a text to fill in.
		return Make<T>(typeof(T).Name, c => { c.gameObject.AddComponent<Text>(); if (setup != null) setup(c); }).GetComponent<Text>();
	}

	[Fact]
	public void LabelsShowTheirKeyInTheDeviceLanguageOrEnglish ()
	{
		// Japanese has no entries, so it falls back to English. A key with no entry gives an empty
		// string in every language.
		var cases = new[] { ("ru-RU", "Играть"), ("de-DE", "Spielen"), ("fr-FR", "Jouer"), ("it-IT", "Giocare"), ("ja-JP", "Play") };
		foreach (var (lang, text) in cases)
		{
			Lang(lang);
			Text next = Label<LabelLocalization>(l => l.Key = "Next"), ads = Label<LabelLocalization>(l => l.Key = "noads"), none = Label<LabelLocalization>(l => l.Key = "Nothing");
			Frames(1);
			Assert.Equal(text, next.text);
			Assert.Equal(lang == "ru-RU" ? "Рекл" : "Ads", ads.text);
			Assert.Equal("", none.text);
		}
	}

	[Fact]
	public void TextGettersAnswerBeforeAnyLabelWakes ()
	{
		// Clearing the private static dictionary forces the getters below to load the texts on
		// their own, without any label having woken first.
		typeof(LabelLocalization).GetField("dictionary", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Lang("ru-RU");
		// Level "5_4" introduces the teleport element. "2_2" introduces nothing, which gives an
		// empty string.
		NewElements.CurrentLvlId = "5_4";
		Text element = Label<NewElementText>();
		Frames(1);
		NewElements.CurrentLvlId = null;
		Assert.Equal("Телепорт", element.text);
		Assert.Equal("", NewElements.GetNewElementText("2_2"));
		Assert.Equal("загрузка..", LabelLocalization.GetPriceLoadingText());
		Assert.Equal("Время", LabelLocalization.GetTextTime());
		Assert.Equal("Звезд", LabelLocalization.GetTextScore());
	}

	[Fact]
	public void AFallShowsTheChaptersMessage ()
	{
		Lang("ru-RU");
		// The fall controller can change the static `UnlimJump`, so the value is saved and
		// restored around the fall.
		bool unlim = CharacterMotions.UnlimJump;
		Make<CharacterFallDownController>("Character").transform.position = new Vector3(0, -5, 0);
		Frames(2);
		CharacterMotions.UnlimJump = unlim;
		Assert.Equal(new[] { "Ааааааааа...!!!" }, shown);
	}

	[Fact]
	public void MessagesFollowTheChapterAndTheLanguage ()
	{
		Lang("ru-RU");
		ResourceManagerBehaviour.chapterManager.SetCurrentChapterID("2");
		Assert.Equal("Ура, уровень пройден!", MessageDictionary.GetMessage(MessageType.TeleportSuccess));
		ResourceManagerBehaviour.chapterManager.SetCurrentChapterID("3");
		Assert.Equal("Теперь ищем дверь", MessageDictionary.GetMessage(MessageType.GetKey));
		ResourceManagerBehaviour.chapterManager.SetCurrentChapterID("4");
		// Chapter 4 picks its closed-door text at random from two choices. 200 draws are enough to
		// see both.
		var seen = Enumerable.Range(0, 200).Select(i => MessageDictionary.GetMessage(MessageType.ClosedDoorNeedKey)).Distinct().OrderBy(m => m);
		Assert.Equal(new[] { "Без ключа не открыть", "Была бы лопата, сделал бы подкоп..." }, seen);
		var other = new[] { ("de-DE", "Sie benötigen Schlüssel"), ("fr-FR", "Clé besoin"), ("it-IT", "Hai bisogno di chiave"), ("ja-JP", "Need key") };
		foreach (var (lang, text) in other)
		{
			Lang(lang);
			Assert.Equal(text, MessageDictionary.GetMessage(MessageType.ClosedDoorNeedKey));
			// Outside Russian, the get-key message has no text and is empty.
			Assert.Equal("", MessageDictionary.GetMessage(MessageType.GetKey));
		}
	}

	GameObject[] buttons;
	QuestionOldCheckButton[] boxes;
	readonly Sprite on = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1), off = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero, 1);

	GameObject AgeForm ()
	{
		GameObject[] b = buttons = Enumerable.Range(0, 4).Select(i => new GameObject("Button")).ToArray();
		boxes = new[] { "10CheckBox", "1020CheckBox", "2030CheckBox", "30CheckBox" }.Select(n => Make<QuestionOldCheckButton>(n, c =>
		{
			c.gameObject.AddComponent<Image>();
			c.CheckedImageSprite = on;
			c.UnCheckedImageSprite = off;
		})).ToArray();
		GameObject form = Make<QuestionForm>("QuestionForm", f => { f.Button2 = b[0]; f.Button3 = b[1]; f.Button6 = b[2]; f.Button7 = b[3]; }).gameObject;
		Frames(1);
		return form;
	}

	string Answer (GameObject form, bool ok)
	{
		GameObject[] b = buttons;
		if (ok) Make<QuestionFormOKButton>("OK", o => { o.QuestionForm = form; o.Button2 = b[0]; o.Button3 = b[1]; o.Button6 = b[2]; o.Button7 = b[3]; }).OnClick();
		else Make<QuestionFormCancelButton>("Cancel", o => { o.QuestionForm = form; o.Button2 = b[0]; o.Button3 = b[1]; o.Button6 = b[2]; o.Button7 = b[3]; }).OnClick();
		// Either answer must show all four buttons and close the form. The analytics hit it sent
		// is then the last one recorded.
		Assert.True(b.All(x => x.activeSelf) && !form.activeSelf);
		return GoogleAnalyticsV3.hits.Last();
	}

	[Fact]
	public void TheAgeQuestionIsAskedOnceAndSendsTheChosenAge ()
	{
		GameObject form = AgeForm();
		Assert.True(form.activeSelf && buttons.All(b => !b.activeSelf));
		boxes[2].Click();
		boxes[1].Click();
		// The boxes act as one choice: clicking box 1 after box 2 leaves only box 1 checked.
		Assert.Equal(new[] { off, on, off, off }, boxes.Select(c => c.GetComponent<Image>().sprite));
		Assert.Equal("event|Вопрос про возраст|10-20||0", Answer(form, true));
		Restart();
		form = AgeForm();
		// Once answered, the form stays hidden after a restart and the buttons are shown.
		Assert.True(!form.activeSelf && buttons.All(b => b.activeSelf));
	}

	[Fact]
	public void EachAgeBoxSendsItsBandAndCancelSendsCancel ()
	{
		// Confirming without a choice sends "?" as the age.
		Assert.Equal("event|Вопрос про возраст|?||0", Answer(AgeForm(), true));
		var bands = new List<string>();
		for (int i = 0; i < 4; i++)
		{
			Restart();
			GameObject form = AgeForm();
			boxes[i].Click();
			// Field 2 of the hit is the age band, one per box in order.
			bands.Add(Answer(form, true).Split('|')[2]);
		}
		Assert.Equal(new[] { "меньше 10", "10-20", "20-30", "больше 30" }, bands);
		Restart();
		Assert.Equal("event|Вопрос про возраст|Отмена||0", Answer(AgeForm(), false));
	}

	QuestionScenePanel panel;
	Text[] labels;

	/// <summary>
	/// Both labels show the current question, and `Asks` checks them together.
	/// </summary>
	void RatePanel ()
	{
		Text[] l = labels = new[] { new GameObject("Label").AddComponent<Text>(), new GameObject("Label2").AddComponent<Text>() };
		panel = Make<QuestionScenePanel>("QuestionScenePanel", p => { p.Label = l[0].gameObject; p.Label2 = l[1].gameObject; });
		Frames(1);
	}

	void Asks (string question)
	{
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal(new[] { question, question }, labels.Select(t => t.text));
	}

	[Fact]
	public void ALikedGameIsRatedInTheStore ()
	{
		RatePanel();
		Asks("Do you like this game?");
		// "Yes" and then "Yes" again closes the panel and opens the game's store page.
		panel.OnYesClick();
		Asks("Would you rate this game?");
		panel.OnYesClick();
		Assert.False(panel.gameObject.activeSelf);
		Assert.Equal("https://play.google.com/store/apps/details?id=com.example.unrealfootball", Application.openedURL);
	}

	[Fact]
	public void ADislikedGameAsksForMailAndNoTwiceCloses ()
	{
		RatePanel();
		// "No" switches to the mail question, and "Yes" there opens a mail link. Two "No" answers
		// just close the panel.
		panel.OnNoClick();
		Asks("Would you write to developers?");
		panel.OnYesClick();
		Assert.False(panel.gameObject.activeSelf);
		Assert.StartsWith("mailto:", Application.openedURL);
		Lang("de-DE");
		RatePanel();
		Asks("Mögen Sie die Anwendung?");
		panel.OnNoClick();
		panel.OnNoClick();
		Assert.False(panel.gameObject.activeSelf);
		Assert.StartsWith("mailto:", Application.openedURL);
	}

	[Fact]
	public void FpsIsLimitedAndShownInEveryFifthSecond ()
	{
		int target = Application.targetFrameRate;
		Make<FPSLimiter>("Fps", l => l.MaxFps = 30);
		Assert.Equal(30, Application.targetFrameRate);
		// The limiter sets the global frame rate as soon as it is made, so the old value is put
		// back at once.
		Application.targetFrameRate = target;
		Make<FPSViewer>("Fps");
		// The first 245 frames only report "FPS=0". The next 15 bring the first measured value.
		Frames(245);
		Assert.Equal(new[] { "FPS=0" }, shown.Distinct());
		Frames(15);
		Assert.Equal(new[] { "FPS=0", "FPS=51" }, shown.Distinct());
	}

	[Fact]
	public void TheSwipeHintMovesFadesAndHidesOnItsSwipe ()
	{
		SwipePreview hint = Make<SwipePreview>("Hint", s => { s.gameObject.AddComponent<Image>(); s.SetSwipe("left"); });
		var steps = new List<(float, float)>();
		for (int i = 0; i < 6; i++)
		{
			Frames(1, 0.25f);
			steps.Add((hint.transform.localPosition.x, (float)Math.Round(hint.GetComponent<Image>().color.a, 2)));
		}
		// In steps of 0.25 s, the hint moves 20 units left each step while its alpha rises, holds
		// and falls. On the sixth step it jumps back to 0 with alpha 0 and starts over.
		Assert.Equal(new[] { (-20f, 0f), (-40f, 0.4f), (-60f, 0.8f), (-80f, 0.8f), (-100f, 0.6f), (0f, 0f) }, steps);
		// Only a swipe in the hint's own direction hides it.
		CommonEvents.OnGameSwipe(CommonEvents.SwipeType.Right);
		Assert.True(hint.gameObject.activeSelf);
		CommonEvents.OnGameSwipe(CommonEvents.SwipeType.Left);
		Assert.False(hint.gameObject.activeSelf);
	}

	[Fact]
	public void EachSwipeHintMovesItsWay ()
	{
		var moved = new[] { "up", "down", "right" }.Select(d => Make<SwipePreview>(d, s => s.SetSwipe(d))).ToArray();
		Frames(1);
		Assert.Equal(new[] { Vector3.up, -Vector3.up, Vector3.right }, moved.Select(s => s.transform.localPosition.normalized));
	}

	[Fact]
	public void ACroppedSpriteKeepsItsShareOfTheWidth ()
	{
		Sprite sprite = Sprite.Create(new Texture2D(200, 50), new Rect(0, 0, 200, 50), new Vector2(0.5f, 0.5f), 100);
		// Half of 200 gives a width of 100. When a width and height are passed, they are used
		// instead of the sprite's, so 0.25 of 512 gives 128 with a height of 71.
		Sprite half = SpriteUtils.GetCropSpriteWidthByPercent(sprite, 0.5f), bar = SpriteUtils.GetCropSpriteWidthByPercent(sprite, 0.25f, 512, 71);
		Assert.Equal(new Rect(0, 0, 100, 50), half.textureRect);
		Assert.Equal(new Rect(0, 0, 128, 71), bar.textureRect);
		Assert.Same(sprite.texture, half.texture);
		Assert.Equal(100, half.pixelsPerUnit);
		Assert.Equal(sprite.bounds.center, half.bounds.center);
	}
}
