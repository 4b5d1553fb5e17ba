/*
 * Checks the content pipeline end to end: configs shipped under Resources, configs and images
 * downloaded from a local HTTP server, params kept between starts, and the chapter, level,
 * character and location managers built on them. Own makes a manager with one source named "t".
 * Serve answers requests from the served table on a free loopback port. Check runs one periodic
 * check through to its end and then reads what it brought. Shipped files go to a ContentTest
 * folder beside the test binary, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Common.Managers;
using Quest1;
using Quest1.Character;
using Quest1.Level;
using Quest1.Location;
using UnityEngine;
using Xunit;

public class ContentTests : GameTest
{
	/// <summary>
	/// The tests that read shipped files pass "ContentTest" as the initial folder so that the
	/// source finds the files written here.
	/// </summary>
	static readonly string shipped = Path.Combine(AppContext.BaseDirectory, "Resources", "ContentTest");
	static readonly byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2 };
	/// <summary>
	/// Maps a request path to its body. The key "404" holds the body sent with every not-found
	/// answer.
	/// </summary>
	readonly Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
	HttpListener server;
	/// <summary>
	/// asked counts the requests the server has answered and is raised from the server task. all
	/// counts calls of the first callback given to ReadNewConfigIfDownloaded, and one collects the
	/// strings passed to the second.
	/// </summary>
	int asked, all;
	List<string> one = new List<string>();
	Checking res;
	// a request for this path is held until it is released
	string slow;
	/// <summary>
	/// held is set when the slow request arrives. The server loop then blocks until release is set;
	/// Dispose also sets it, so the loop is never left blocked.
	/// </summary>
	readonly ManualResetEventSlim held = new ManualResetEventSlim(), release = new ManualResetEventSlim();

	class Checking : ResourceDownloadManagerUnity
	{
		// waits for the periodic check under way to end
		public void Done ()
		{
			// Disposing the timer with a wait handle signals done once any check in progress has
			// finished. When it returns false there is nothing to wait for. This also stops
			// further periodic checks.
			using (ManualResetEvent done = new ManualResetEvent(false))
				if (_timer.Dispose(done)) done.WaitOne();
		}
	}

	public override void Dispose ()
	{
		// The server is released before it is closed, so a held request can finish.
		release.Set();
		server?.Close();
		if (Directory.Exists(shipped)) Directory.Delete(shipped, true);
		base.Dispose();
	}

	string Serve ()
	{
		// Port 0 lets the system pick a free port. The listener is stopped at once so that
		// HttpListener can bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string uri = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		server = new HttpListener();
		server.Prefixes.Add(uri);
		server.Start();
		Task.Run(async () => {
			while (server.IsListening)
			{
				HttpListenerContext c = await server.GetContextAsync();
				byte[] body;
				// Requests are served one at a time, so while the slow path is held no other
				// request is answered.
				if (c.Request.Url.AbsolutePath == slow) { held.Set(); release.Wait(); }
				bool found = served.TryGetValue(c.Request.Url.AbsolutePath, out body);
				c.Response.StatusCode = found ? 200 : 404;
				// A miss gets the "404" entry's body when one exists and an empty body otherwise.
				if (found || served.TryGetValue("404", out body)) c.Response.OutputStream.Write(body);
				Interlocked.Increment(ref asked);
				c.Response.Close();
			}
		});
		// Remote files are therefore looked up under /content/.
		return uri + "content";
	}

	void Json (string path, string json) { served[path] = System.Text.Encoding.UTF8.GetBytes(json); }

	static void Ship (string file, string json)
	{
		Directory.CreateDirectory(shipped);
		File.WriteAllText(Path.Combine(shipped, file), json);
	}

	ResourceDownloadManagerUnity Own (string template, string initial = "None", string uri = null)
	{
		res = new Checking();
		// With remoteFolderUri left null the source has no server, and downloads would go to
		// dataPath/t.
		res.AddSource(new ResourceDownloadManager.SourceInfo { name = "t", fileTemplate = template, localInitialFolder = initial, localDownloadFolder = dataPath + "/t", remoteFolderUri = uri });
		return res;
	}

	// the periodic check: waits for the server to be asked and the check to end
	void Check ()
	{
		int before = asked;
		// A delay of 0 starts the check at once. The 10-minute period keeps a second check from
		// starting during the test.
		res.StartToCheckNewConfig(0, 600000);
		// With no server listening there is no request to wait for, so the check is simply given
		// 300 ms.
		if (server == null || !server.IsListening) Thread.Sleep(300);
		else Assert.True(SpinWait.SpinUntil(() => asked > before, 5000));
		res.Done();
		res.ReadNewConfigIfDownloaded(m => all++, (m, s) => one.Add(s));
		res.StopToCheckNewConfig();
	}

	T Get<T> (string id, string path, T otherwise) { return res.GetResourceParamValue("t", id, path, otherwise); }

	// the level won with all its coins taken
	static void Win (string levelId)
	{
		ResourceManagerBehaviour.levelManager.SetCurrentLevelID(levelId);
		Collider player = new GameObject("Player") { tag = "Player" }.AddComponent<SphereCollider>();
		// One coin is made for each coin the level counts, and each is entered by the
		// Player-tagged collider, so every coin is taken.
		for (long i = ResourceManagerBehaviour.levelManager.GetLevelData(levelId).CoinsCount; i > 0; i--)
			Make<CoinTrigger>("Coin").SendMessage("OnTriggerEnter", player);
		CommonEvents.OnTeleport();
		Application.LoadLevel("GameScene");
	}

	[Fact]
	public void StartLoadsEveryShippedConfigUntilTheFirstMissingOne ()
	{
		ResourceDownloadManagerUnity start = ResourceManagerBehaviour.resourceManager;
		// The numbers are the resource counts of the chapter, level, character and location
		// sources, in that order.
		Assert.Equal(new[] { 6, 44, 4, 2 }, new[] { ChapterManager.SOURCE, LevelManager.SOURCE, CharacterManager.SOURCE, LocationManager.SOURCE }.Select(start.GetResourcesCount));
		Assert.Equal("2016-07-20", start.GetResourceParamValue(LevelManager.SOURCE, "day_4", "date", ""));
		Ship("gap_1.json", "{\"index_string\": \"a\"}");
		Ship("gap_2.json", "{\"index_string\": \"b\"}");
		Ship("gap_4.json", "{\"index_string\": \"c\"}");
		// gap_3 is missing, so reading stops after gap_2 and gap_4 ("c") is never read.
		Assert.Equal(new[] { "a", "b" }, Own("gap_*.json", "ContentTest").GetResourcesIDs("t"));
	}

	[Fact]
	public void AShippedConfigThatIsNoObjectOrHasNoIndexEndsTheReading ()
	{
		Ship("arr_1.json", "[1]");
		Ship("arr_2.json", "{\"index_string\": \"b\"}");
		Ship("idx_1.json", "{\"index_string\": \"a\"}");
		Ship("idx_2.json", "{\"cost\": 1}");
		Ship("idx_3.json", "{\"index_string\": \"c\"}");
		Ship("txt_1.json", "not json");
		Ship("txt_2.json", "{\"index_string\": \"b\"}");
		// arr_1 is an array, so reading stops at once. idx_2 has no index_string, so only idx_1
		// counts. txt_1 is not JSON, so nothing is read.
		Assert.Empty(Own("arr_*.json", "ContentTest").GetResourcesIDs("t"));
		Assert.Equal(new[] { "a" }, Own("idx_*.json", "ContentTest").GetResourcesIDs("t"));
		Assert.Empty(Own("txt_*.json", "ContentTest").GetResourcesIDs("t"));
	}

	[Fact]
	public void NewConfigsComeFromTheServerAndUpdateOrReplaceTheirResource ()
	{
		Json("/content/t_1.json", "{\"index_string\": \"a\", \"n\": 1, \"m\": 1, \"images\": {\"bg\": \"chapter_1.png\"}}");
		Json("/content/t_2.json", "{\"index_string\": \"b\", \"k\": 1}");
		Own("t_*.json", "Backgrounds", Serve());
		// The first check downloads t_1 and t_2. The read then reports source "t" once to the
		// per-source callback and once to the whole-read callback.
		Check();
		Assert.True(File.Exists(dataPath + "/t/t_2.json"));
		Assert.Equal(new[] { "a", "b" }, res.GetResourcesIDs("t"));
		Assert.Equal(new[] { "t" }, one);
		Assert.Equal(1, all);

		// t_3 has "update" and index "a", so it merges into a: n goes from 1 to 2, m stays 1, and
		// images gains "out" beside "bg". t_4 has no "update", so it replaces b and b loses k.
		Json("/content/t_3.json", "{\"index_string\": \"a\", \"update\": 1, \"n\": 2, \"images\": {\"out\": \"../out.png\"}}");
		Json("/content/t_4.json", "{\"index_string\": \"b\", \"n\": 3}");
		Check();
		// The trace gives a.n 2, a.m 1, b.n 3, and b.k falls back to the default -1.
		Assert.Equal((2L, 1L, 3L, -1L), (Get("a", "n", 0L), Get("a", "m", 0L), Get("b", "n", 0L), Get("b", "k", -1L)));
		Assert.Equal(new[] { "bg", "out" }, Get<Dictionary<string, object>>("a", "images", null).Keys);
		Assert.Equal(2, all);
	}

	[Fact]
	public void TheGameReadsOnWhileTheCheckWaitsForASlowServer ()
	{
		Json(slow = "/content/t_1.json", "{\"index_string\": \"a\"}");
		Own("t_*.json", "None", Serve());
		res.StartToCheckNewConfig(0, 600000);
		Assert.True(held.Wait(5000));
		// The check is stuck inside the server at this point. The read must still return within 2
		// seconds, and without the new config.
		Task read = Task.Run(() => res.ReadNewConfigIfDownloaded(null, null));
		bool quick = read.Wait(2000);
		// Released before the assertion so that a failure does not leave the check blocked.
		release.Set();
		Assert.True(quick);
		Assert.Empty(res.GetResourcesIDs("t"));
		res.Done();
		res.ReadNewConfigIfDownloaded(null, null);
		res.StopToCheckNewConfig();
		Assert.Equal(new[] { "a" }, res.GetResourcesIDs("t"));
	}

	[Fact]
	public void AServerThatAnswers404OrIsNotThereLeavesEverythingAsItWas ()
	{
		Ship("keep_1.json", "{\"index_string\": \"a\", \"n\": 1}");
		// Every request is answered 404, with a config in the body; the check must ignore that
		// body.
		Json("404", "{\"index_string\": \"a\", \"n\": 2}");
		Own("keep_*.json", "ContentTest", Serve());
		Check();
		// With the server closed, the second check cannot connect at all. In both cases the
		// shipped a keeps n 1 and neither callback runs.
		server.Close();
		Check();
		Assert.Equal(new[] { "a" }, res.GetResourcesIDs("t"));
		Assert.Equal(1L, Get("a", "n", 0L));
		Assert.Equal((0, 0), (all, one.Count));
	}

	[Fact]
	public void ConfigImagesAreFetchedAndLoadedFromTheDownloadFolderOrResources ()
	{
		Json("/content/t_1.json", "{\"index_string\": \"a\", \"images\": {\"bg\": \"chapter_1.png\", \"icon\": \"icon.png\", \"out\": \"../out.png\"}}");
		served["/content/icon.png"] = served["/out.png"] = png;
		Own("t_*.json", "Backgrounds", Serve());
		Check();
		// Images are fetched in the background after the config is read, so the read is repeated
		// until their results arrive.
		Assert.True(SpinWait.SpinUntil(() => { res.ReadNewConfigIfDownloaded(null, null); return Get<string>("a", "images_local/icon", null) != null; }, 5000));

		Assert.Equal(dataPath + "/t/icon.png", Get<string>("a", "images_local/icon", null));
		// chapter_1.png is found under Resources in Backgrounds, so it gets a Resources path
		// instead of a download.
		Assert.Equal("Backgrounds/chapter_1.png", Get<string>("a", "images_local/bg", null));
		// "out" points outside the folder. It is neither fetched to dataPath/out.png nor given a
		// local path, so the resource lacks an image.
		Assert.False(res.IsResourceHasAllImages("t", "a"));
		Assert.Equal(3, res.CreateTexture("t", "a", "icon", false).width);
		Assert.Same(Resources.Load<Texture2D>("Backgrounds/chapter_1"), res.CreateTexture("t", "a", "bg", false));
		// A texture built from a downloaded file is new on each call with false, while a Resources
		// texture is the same object each time.
		Assert.NotSame(res.CreateTexture("t", "a", "icon", false), res.CreateTexture("t", "a", "icon", false));
		Texture2D kept = res.CreateTexture("t", "a", "icon", true);
		Dictionary<string, Texture2D> textures = res.CreateAllTextures("t", "a", false);
		Assert.Equal(new[] { "bg", "icon" }, textures.Keys.OrderBy(k => k));
		// The texture made with true is kept and handed back by CreateAllTextures; "out" has no
		// texture at all.
		Assert.Same(kept, textures["icon"]);
		Assert.False(File.Exists(dataPath + "/out.png"));
	}

	[Fact]
	public void AnImageWhoseFolderCannotBeMadeFailsAndTheNextImageIsStillFetched ()
	{
		Json("/content/t_1.json", "{\"index_string\": \"a\", \"images\": {\"blocked\": \"file/icon.png\", \"icon\": \"icon.png\"}}");
		served["/content/icon.png"] = png;
		Directory.CreateDirectory(dataPath + "/t");
		// A plain file named "file" stops the folder for "file/icon.png" from being made.
		File.WriteAllText(dataPath + "/t/file", "");
		Own("t_*.json", "None", Serve());
		Check();
		Assert.True(SpinWait.SpinUntil(() => { res.ReadNewConfigIfDownloaded(null, null); return Get<string>("a", "images_local/icon", null) != null; }, 5000));
		Assert.Null(Get<string>("a", "images_local/blocked", null));
	}

	[Fact]
	public void ParamsPersistAndADownloadedConfigIsRestoredFromThemAtTheNextStart ()
	{
		Json("/content/t_1.json", "{\"index_string\": \"a\", \"cost\": 5, \"name\": \"x\"}");
		Own("t_*.json", "None", Serve());
		Check();
		// The param change is kept. With the downloaded file deleted, after Restart the config can
		// only come back from the kept params, which give cost 0 and name x.
		res.SetResourceParamLong("t", "a", "cost", 0L);
		File.Delete(dataPath + "/t/t_1.json");
		Restart();
		Own("t_*.json");
		Assert.Equal((0L, "x"), (Get("a", "cost", -1L), Get("a", "name", "")));
	}

	[Fact]
	public void CharactersCurrentAvailableClassAndUnlockedByOverallCoins ()
	{
		CharacterManager characters = ResourceManagerBehaviour.characterManager;
		Assert.Equal("1", characters.GetCurrentCharacterID());
		Assert.Equal(new[] { "1", "2_1", "2_2", "3" }, characters.GetAllCharactersIDs());
		Assert.Equal(new[] { "1" }, characters.GetAvailableCharactersIDs());
		Assert.Empty(characters.GetCurrentCharacterClassIDs());

		// Once 2_2 is current, the short list shows it in place of its class mate 2_1.
		characters.SetCurrentCharacterID("2_2");
		Assert.Equal("Fire ball", characters.GetCurrentCharacterData().Name);
		Assert.Equal(new[] { "2_1", "2_2" }, characters.GetCurrentCharacterClassIDs());
		Assert.Equal(new[] { "1", "2_2" }, characters.GetAvailableShortCharactersData().Select(c => c.Id));

		// Four won levels' coins are not yet enough for 2_1; the fifth win opens both characters
		// of its class.
		for (int i = 1; i <= 4; i++) Win("1_" + i);
		Assert.False(characters.IsCharacterAvailable("2_1"));
		Win("1_5");
		Assert.Equal(new[] { "1", "2_1", "2_2" }, characters.GetAvailableCharactersIDs());
	}

	[Fact]
	public void LocationsFieldCurrentAvailabilityAndIds ()
	{
		LocationManager locations = ResourceManagerBehaviour.locationManager;
		List<object> cells = locations.GetLocationData("1").GetValue<List<object>>("field/cells", null);
		Assert.Equal((5, "Prefabs/Game/Floor1/Floor1Hidden"), (cells.Count, ((Dictionary<string, object>)cells[4])["o"]));
		Assert.Equal("1", locations.GetCurrentLocationData().Id);
		Assert.Equal(new[] { "1", "2" }, locations.GetAllLocationsIDs());
		Assert.Equal(new[] { "1" }, locations.GetAvailableLocationsIDs());
		Assert.Equal(30, locations.GetLocationData("2").Cost);

		locations.SetCurrentLocationID("2");
		Assert.Equal("2", locations.GetCurrentLocationID());
		Assert.Equal(new[] { "1", "2" }, locations.GetAvailableLocationsData().Select(l => l.Id));
	}

	[Fact]
	public void ChaptersAndLevelsOpenInTurnAndSumTheirCoins ()
	{
		ChapterManager chapters = ResourceManagerBehaviour.chapterManager;
		LevelManager levels = ResourceManagerBehaviour.levelManager;
		// After four wins chapter 2 stays closed. The fifth win opens level 1_6 (but not 1_7) and
		// the next chapter.
		for (int i = 1; i <= 4; i++) Win("1_" + i);
		Assert.False(levels.IsLevelAvailable("2_1"));
		Assert.False(chapters.IsNextChapterAvaliable());
		Win("1_5");
		Assert.True(levels.IsLevelAvailable("1_6"));
		Assert.False(levels.IsLevelAvailable("1_7"));
		Assert.Equal("1_6", levels.GetNextLevelID());
		Assert.True(chapters.IsNextChapterAvaliable());
		Assert.True(levels.IsLevelAvailable("2_1"));
		Assert.False(chapters.IsChapterAvailable("3"));
		// Chapter 1 holds 18 coins in all, and 10 is the count the user has taken in the five won
		// levels.
		Assert.Equal((18L, 10L), (chapters.GetChapterData("1").CoinsCount, chapters.GetChapterData("1").CoinsUserMaxCount));
		Assert.True(chapters.IsLastLevelInCurrentChapter("1_8"));
		// Only day_1 and day_2 fall in June 2016. day_4 is open while day_5 is not.
		Assert.Equal(new[] { "day_1", "day_2" }, levels.GetLevelsByMonthIDs(new DateTime(2016, 6, 1)).OrderBy(p => p.Key).Select(p => p.Value));
		Assert.True(levels.IsLevelAvailable("day_4"));
		Assert.False(levels.IsLevelAvailable("day_5"));
	}
}
