/*
 * Tests the game's score client against a local score server that listens on a free port, reached
 * through http_proxy, and set up once by the class fixture. Each test begins like a first start of
 * the game: fresh settings, a PlayerPrefs file of its own, and Restart. Restart resets the
 * client's static score state, empties the scene, adds a scoring component and runs one frame.
 * Tests then run frames until a flag or value shows that the background requests have finished.
 * They check the update check, the global and local top tens, the merged list, sending runs with
 * their argument checks, and fetching a ghost run.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The score server stand-in on a free loopback port, and http_proxy pointed at it.
public class ScoreServerFixture
{
	public ScoreServerFixture()
	{
		// Start(0) takes a free port, its first Url names it, and the game's requests then go
		// through it as their proxy.
		Environment.SetEnvironmentVariable("http_proxy", ScoreServer.Start(0).Urls.First());
	}
}

public class ScoreTests : IClassFixture<ScoreServerFixture>
{
	private ScoreClientCommunication scoring;

	// A first start of the game: new settings and empty PlayerPrefs.
	public ScoreTests()
	{
		Blackboard.settings = new Settings();
		// A new file name gives each test empty PlayerPrefs, since the PlayerPrefs class reloads
		// whenever its path changes.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
		this.Restart();
	}

	// What a new start of the program holds: ScoreClientCommunication's static state as it first was.
	private void Restart()
	{
		foreach (string field in new[] { "globalScores", "_localScores" })
		{
			// These two fields are private statics, so they are set to null through reflection.
			typeof(ScoreClientCommunication).GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}
		ScoreClientCommunication.scoresGet = null;
		ScoreClientCommunication.globalScoreLoadingForLevel = 1;
		Scene.Clear();
		this.scoring = new GameObject("scoring").AddComponent<ScoreClientCommunication>();
		// This one frame runs the component's Start, so every test begins past it.
		Scene.RunFrame();
	}

	private static void RunFramesUntil(Func<bool> done)
	{
		// This allows at most 1000 frames about 10 ms apart before the final assert fails the
		// test.
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Scene.RunFrame();
			Thread.Sleep(10);
		}
		Assert.True(done());
	}

	private static void Send(string name, float time, int level, string run)
	{
		WWW sent = ScoreClientCommunication.SendRun(name, time, level, run);
		// This waits up to 10000 ms for the POST to end; isDone is also true after a failure, so
		// only the request's end is checked.
		Assert.True(SpinWait.SpinUntil(() => sent.isDone, 10000));
	}

	[Fact]
	public void StartChecksTheServerForAnUpdate()
	{
		// The test waits until all three requests have been set back to null and takes that as all
		// three having been answered.
		ScoreTests.RunFramesUntil(() => ScoreClientCommunication.WwwVersionNumber == null && ScoreClientCommunication.WwwDownloadUrl == null && ScoreClientCommunication.WwwGhostRunUrl == null);
		Assert.True(this.scoring.updateAvailble);
		Assert.Equal("http://scores.example/download/", this.scoring.downloadServerUrl);
		Assert.Equal("http://scores.example/runs/", Blackboard.settings.ghostRunUrl);
		Blackboard.settings.versionNumber = 2;
		// No frame runs between these lines, so updateAvailble must be worked out from
		// versionNumber on each read: raising it from 1 to 2 turns it false.
		Assert.False(this.scoring.updateAvailble);
	}

	[Fact]
	public void UpdateLoadsEveryLevelsGlobalTopTenAndFlagsAnAnswerWithoutOk()
	{
		ScoreTests.RunFramesUntil(() => this.scoring.doneReceivingGlobalScores);
		ScoreEntry best = ScoreClientCommunication.GetGlobalScore(1, 1);
		Assert.Equal(("Grace", 38.25f, 1, "-"), (best.name, best.time, best.level, best.ghostRunFilename));
		// The fourth place of level 1 comes back as an empty entry, whose name is null.
		Assert.Equal(new[] { "Grace", "Ada", "Linus", null }, ScoreClientCommunication.GetTenBestGlobalScores(1).Take(4).Select((ScoreEntry entry) => entry.name));
		Assert.Equal("Ken", ScoreClientCommunication.GetGlobalScore(2, 1).name);
		Assert.False(this.scoring.thereWasCommunicationError);
		// A page the server lacks gets a 404 "Not found" answer that does not start with OK, and
		// the client must flag this on a later frame.
		ScoreClientCommunication.scoresGet = new WWW("http://scores.example/no-such-page");
		ScoreTests.RunFramesUntil(() => this.scoring.thereWasCommunicationError);
	}

	[Fact]
	public void LocalTopTenKeepsTheTenBestInOrderAcrossARestart()
	{
		// Twelve level 2 scores are added worst first (120 down to 10); only the ten best, 10 to
		// 100, may remain, in order.
		for (int i = 12; i >= 1; i--)
		{
			ScoreClientCommunication.AddLocalScore(new ScoreEntry("p" + i, i * 10f, 2, null, "<run" + i + "/>"));
		}
		// Level 3 gets a single score, so its place 2 must read back as empty, with time 0.
		ScoreClientCommunication.AddLocalScore(new ScoreEntry("only", 5f, 3, null, null));
		string copy = PlayerPrefs.path + ".copy";
		File.Copy(PlayerPrefs.path, copy);
		// Switching to a copy of the stored file makes the restart load scores only from what was
		// written to disk.
		PlayerPrefs.path = copy;
		this.Restart();
		for (int place = 1; place <= 10; place++)
		{
			ScoreEntry entry = ScoreClientCommunication.GetLocalScore(2, place);
			Assert.Equal(("p" + place, place * 10f, "<run" + place + "/>"), (entry.name, entry.time, entry.ghostXml));
		}
		Assert.Equal(5f, ScoreClientCommunication.GetLocalScore(3, 1).time);
		Assert.Equal(0f, ScoreClientCommunication.GetLocalScore(3, 2).time);
	}

	[Fact]
	public void TenBestOverallMergesLocalAndGlobalCountingAnEntryInBothOnce()
	{
		ScoreTests.RunFramesUntil(() => this.scoring.doneReceivingGlobalScores);
		// Ada at 41.5 is also a global entry and must count once; Me at 40 falls between Grace at
		// 38.25 and Ada.
		ScoreClientCommunication.AddLocalScore(new ScoreEntry("Ada", 41.5f, 1, null, null));
		ScoreClientCommunication.AddLocalScore(new ScoreEntry("Me", 40f, 1, null, null));
		Assert.Equal(new[] { "Grace", "Me", "Ada", "Linus" }, this.scoring.GetTenBestScoresOverall(1).Select((ScoreEntry entry) => entry.name));
	}

	[Fact]
	public void SentRunIsListedByTheServerAndInvalidParametersThrow()
	{
		// A player whose culture writes a comma for the decimal point.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// 12.5, which this culture writes as 12,5, must still come back from the server as 12.5
		// for level 5.
		ScoreTests.Send("Runner", 12.5f, 5, "<run/>");
		ScoreTests.RunFramesUntil(() => this.scoring.doneReceivingGlobalScores);
		Assert.Equal(("Runner", 12.5f), (ScoreClientCommunication.GetGlobalScore(5, 1).name, ScoreClientCommunication.GetGlobalScore(5, 1).time));
		// A null name, an empty run, or level 6 when levelCount is 5 must each throw Exception.
		Assert.Throws<Exception>(() => ScoreClientCommunication.SendRun(null, 12.5f, 5, "<run/>"));
		Assert.Throws<Exception>(() => ScoreClientCommunication.SendRun("Runner", 12.5f, 5, ""));
		Assert.Throws<Exception>(() => ScoreClientCommunication.SendRun("Runner", 12.5f, 6, "<run/>"));
	}

	[Fact]
	public void FetchedGhostRunLandsInTheSettings()
	{
		ScoreTests.Send("Ghost", 20f, 4, "<ghost/>");
		// This also waits until ghostRunUrl, which starts empty in Settings, has been filled in
		// from the server.
		ScoreTests.RunFramesUntil(() => this.scoring.doneReceivingGlobalScores && Blackboard.settings.ghostRunUrl != "");
		// The fetch request is handed to runGet, and the following frames must put the stored run
		// into settings.ghostReplayXml.
		this.scoring.runGet = ScoreClientCommunication.FetchGhostRun(ScoreClientCommunication.GetGlobalScore(4, 1).ghostRunFilename);
		ScoreTests.RunFramesUntil(() => Blackboard.settings.ghostReplayXml == "<ghost/>");
	}
}
