/*
 * Talks to the score server through WWW requests and keeps per-level top-ten tables. Awake
 * registers the instance on Blackboard.scoring. Start builds the tables and, once the check
 * interval has passed, requests the version number, download URL and ghost-run URL. Each frame,
 * Update polls those requests, then fetches global scores one level at a time and picks up a
 * downloaded ghost run. Local scores live both in memory and in PlayerPrefs. Score and run
 * submissions carry an MD5 hash field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

public class ScoreClientCommunication : MonoBehaviour
{
	/// <summary>
	/// The next level whose global scores will be fetched. DoScoreTransfers raises it after each
	/// finished fetch, and this class never lowers it.
	/// </summary>
	public static int globalScoreLoadingForLevel = 1;
	internal WWW runGet;
	internal WWW runSent;
	internal WWW scoreSent;
	/// <summary>
	/// These static requests outlive any single instance. A field is null when nothing is pending,
	/// and the matching receive method sets it back to null once the result has been read.
	/// </summary>
	internal static WWW scoresGet;
	internal static WWW WwwGhostRunUrl;
	internal static WWW WwwDownloadUrl;
	internal static WWW WwwVersionNumber;
	internal bool doneReceivingGlobalScores;
	internal bool thereWasCommunicationError;
	/// <summary>
	/// Both tables map a level number from 1 to levelCount to ten entries, with index 0 holding
	/// place 1. An entry whose time is below 0.001 counts as an empty place.
	/// </summary>
	private static Dictionary<int, ScoreEntry[]> globalScores;
	private static Dictionary<int, ScoreEntry[]> _localScores;
	/// <summary>
	/// Splits a line into name, time, level and a trailing fourth field. The time group accepts
	/// only digits and '.', matching the invariant-culture text used when sending.
	/// </summary>
	private Regex scoreParse = new Regex("(.+) ([.0-9]+) ([0-9]+) (.+)");
	private static string characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcedefghijklmnopqrstu1234567890";

	internal bool updateAvailble
	{
		get
		{
			return this.versionOnServer > Blackboard.settings.versionNumber;
		}
	}

	/// <summary>
	/// This property and the next three persist in PlayerPrefs, so the values survive restarts.
	/// Keys that were never set read back as 0 or as an empty string.
	/// </summary>
	internal int versionOnServer
	{
		get
		{
			return PlayerPrefs.GetInt("VersionOnServer");
		}
		set
		{
			PlayerPrefs.SetInt("VersionOnServer", value);
		}
	}

	internal int lastTimeUpdated
	{
		get
		{
			return PlayerPrefs.GetInt("LastTimeUpdated");
		}
		set
		{
			PlayerPrefs.SetInt("LastTimeUpdated", value);
		}
	}

	internal int lastTimeReloadedGlobalScores
	{
		get
		{
			return PlayerPrefs.GetInt("LastTimeReloadedGlobalScores");
		}
		set
		{
			PlayerPrefs.SetInt("LastTimeReloadedGlobalScores", value);
		}
	}

	internal string downloadServerUrl
	{
		get
		{
			return PlayerPrefs.GetString("DownloadServerUrl");
		}
		set
		{
			PlayerPrefs.SetString("DownloadServerUrl", value);
		}
	}

	/// <summary>
	/// Counts local-time minutes since 1 January of this year and falls back toward 0 at each new
	/// year, so callers also treat a negative difference as an elapsed interval.
	/// </summary>
	public static int MinutesOfCurrentYear
	{
		get
		{
			DateTime now = DateTime.Now;
			DateTime startOfYear = new DateTime(DateTime.Now.Year, 1, 1);
			return (int)(now - startOfYear).TotalMinutes;
		}
	}

	/// <summary>
	/// At most about 31.6 million seconds in a year, which fits in an int.
	/// </summary>
	public static int SecondsOfCurrentYear
	{
		get
		{
			DateTime now = DateTime.Now;
			DateTime startOfYear = new DateTime(DateTime.Now.Year, 1, 1);
			return (int)(now - startOfYear).TotalSeconds;
		}
	}

	/// <summary>
	/// The first read loads the table from PlayerPrefs through the instance on Blackboard.scoring,
	/// so Awake must have run before any static caller touches local scores.
	/// </summary>
	private static Dictionary<int, ScoreEntry[]> localScores
	{
		get
		{
			if (ScoreClientCommunication._localScores == null)
			{
				Blackboard.scoring.LoadLocalScores();
			}
			return ScoreClientCommunication._localScores;
		}
		set
		{
			ScoreClientCommunication._localScores = value;
		}
	}

	private void Awake()
	{
		Blackboard.scoring = this;
	}

	private void Start()
	{
		// Static, so the table is built once per process, with ten empty places for each level
		// from 1 to levelCount.
		if (ScoreClientCommunication.globalScores == null)
		{
			ScoreClientCommunication.globalScores = new Dictionary<int, ScoreEntry[]>();
			for (int i = 0; i < Blackboard.settings.levelCount; i++)
			{
				ScoreClientCommunication.globalScores[i + 1] = new ScoreEntry[10];
			}
		}
		if (ScoreClientCommunication.localScores == null)
		{
			this.LoadLocalScores();
		}
		// Example: last check at minute 1000, interval 60, now minute 1070, so 70 > 60 and the
		// check runs. Just after new year, now minute 20 gives -980, which also triggers it. The
		// timestamp is stored before the requests start.
		if (ScoreClientCommunication.MinutesOfCurrentYear - this.lastTimeUpdated > Blackboard.settings.updateCheckIntervalMinutes || ScoreClientCommunication.MinutesOfCurrentYear - this.lastTimeUpdated < 0)
		{
			this.lastTimeUpdated = ScoreClientCommunication.MinutesOfCurrentYear;
			this.CheckForUpdates();
		}
	}

	private void Update()
	{
		this.ReceiveUpdates();
		this.DoScoreTransfers();
	}

	private void CheckForUpdates()
	{
		// A new request only replaces one that is absent or already finished, so repeated calls
		// never drop a download still in progress.
		if (ScoreClientCommunication.WwwVersionNumber == null || ScoreClientCommunication.WwwVersionNumber.isDone)
		{
			ScoreClientCommunication.WwwVersionNumber = new WWW(Blackboard.settings.updateCheckURL);
		}
		if (ScoreClientCommunication.WwwDownloadUrl == null || ScoreClientCommunication.WwwDownloadUrl.isDone)
		{
			ScoreClientCommunication.WwwDownloadUrl = new WWW(Blackboard.settings.updateDownloadURL);
		}
		if (ScoreClientCommunication.WwwGhostRunUrl == null || ScoreClientCommunication.WwwGhostRunUrl.isDone)
		{
			ScoreClientCommunication.WwwGhostRunUrl = new WWW(Blackboard.settings.ghostRunUrlUrl);
		}
	}

	private void ReceiveUpdates()
	{
		this.VersionNumberReceive();
		this.DownloadUrlReceive();
		this.GhostRunUrlReceive();
	}

	private void VersionNumberReceive()
	{
		if (ScoreClientCommunication.WwwVersionNumber != null && ScoreClientCommunication.WwwVersionNumber.isDone)
		{
			int version;
			// Text that is not an integer leaves the stored version unchanged; the request is
			// cleared either way.
			if (int.TryParse(ScoreClientCommunication.WwwVersionNumber.text.Trim(), out version))
			{
				this.versionOnServer = version;
			}
			ScoreClientCommunication.WwwVersionNumber = null;
		}
	}

	private void DownloadUrlReceive()
	{
		if (ScoreClientCommunication.WwwDownloadUrl != null && ScoreClientCommunication.WwwDownloadUrl.isDone)
		{
			this.downloadServerUrl = ScoreClientCommunication.WwwDownloadUrl.text.Trim();
			ScoreClientCommunication.WwwDownloadUrl = null;
		}
	}

	private void GhostRunUrlReceive()
	{
		if (ScoreClientCommunication.WwwGhostRunUrl != null && ScoreClientCommunication.WwwGhostRunUrl.isDone)
		{
			// This value becomes the prefix that FetchGhostRun puts in front of each file name.
			Blackboard.settings.ghostRunUrl = ScoreClientCommunication.WwwGhostRunUrl.text.Trim();
			ScoreClientCommunication.WwwGhostRunUrl = null;
		}
	}

	public static string CalculateMD5Hash(string input)
	{
		// Returns 32 lowercase hex characters, two for each byte of the 16-byte digest.
		MD5 md5 = MD5.Create();
		byte[] bytes = Encoding.UTF8.GetBytes(input);
		byte[] hash = md5.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < hash.Length; i++)
		{
			stringBuilder.Append(hash[i].ToString("x2"));
		}
		return stringBuilder.ToString();
	}

	private static string CalculateHash(string name, string time, int level)
	{
		// The fixed salt string, name, time text and level are joined with no separators, and
		// string.Concat formats the level as decimal text.
		return ScoreClientCommunication.CalculateMD5Hash(string.Concat(new object[]
		{
			"SCORE_HASH_SALT",
			name,
			time,
			level
		}));
	}

	private static string CalculateHash(string name, string time, int level, string run)
	{
		return ScoreClientCommunication.CalculateMD5Hash(string.Concat(new object[]
		{
			"SCORE_HASH_SALT",
			name,
			time,
			level,
			run
		}));
	}

	private void StartSendingHighScore(ScoreEntry score)
	{
		// A time below 0.001 marks an empty entry, and such entries are not sent. An empty name is
		// swapped for a fixed default before hashing, so the hash matches the name field.
		if (score.name == null || score.time < 0.001f)
		{
			return;
		}
		if (score.name.Length == 0)
		{
			score.name = "Mysterio";
		}
		WWWForm form = new WWWForm();
		form.AddField("name", score.name);
		// Invariant culture gives '.' as the decimal separator on every locale, and the same
		// string goes into the hash.
		form.AddField("score", score.time.ToString(CultureInfo.InvariantCulture));
		form.AddField("level", score.level);
		form.AddField("hash", ScoreClientCommunication.CalculateHash(score.name, score.time.ToString(CultureInfo.InvariantCulture), score.level));
		this.scoreSent = new WWW("http://scores.example/functions/frack_grenade_-_sql-connection.php", form);
	}

	private void StartFetchingHighScores(int level)
	{
		WWWForm form = new WWWForm();
		// Random 20- and 10-character strings fill the name and score fields, with a matching
		// hash, in the same field layout as a submission. DoScoreTransfers reads the reply through
		// scoresGet.
		string randomName = this.GenerateRandomName(20);
		string randomScore = this.GenerateRandomName(10);
		form.AddField("name", randomName);
		form.AddField("score", randomScore);
		form.AddField("level", level);
		form.AddField("hash", ScoreClientCommunication.CalculateHash(randomName, randomScore, level));
		ScoreClientCommunication.scoresGet = new WWW("http://scores.example/functions/frack_grenade_-_sql-get-scores.php", form);
	}

	public static WWW FetchGhostRun(string filename)
	{
		Debug.Log("Loading ghost run from url: " + Blackboard.settings.ghostRunUrl + filename);
		return new WWW(Blackboard.settings.ghostRunUrl + filename);
	}

	private void StartFetchingGhostRun(string filename)
	{
		this.runGet = ScoreClientCommunication.FetchGhostRun(filename);
	}

	public static WWW SendRun(string playerName, float time, int level, string run)
	{
		// Bad input throws rather than returning null, so callers must validate or catch. The
		// level must lie between 1 and levelCount, and the hash covers name, time and level but
		// not the run.
		if (playerName == null || time < 0.001f || run == null || run.Length == 0 || level < 1 || level > Blackboard.settings.levelCount)
		{
			throw new Exception(string.Concat(new object[]
			{
				"Invalid parameters. Name: ",
				playerName,
				", time: ",
				time,
				", run: ",
				(run != null) ? ("len(" + run.Length + ")") : "null",
				", level: ",
				level
			}));
		}
		if (playerName.Length == 0)
		{
			playerName = "Mysterio";
		}
		WWWForm form = new WWWForm();
		form.AddField("name", playerName);
		form.AddField("score", time.ToString(CultureInfo.InvariantCulture));
		form.AddField("level", level);
		form.AddField("run", run);
		form.AddField("hash", ScoreClientCommunication.CalculateHash(playerName, time.ToString(CultureInfo.InvariantCulture), level));
		return new WWW("http://scores.example/functions/frack_grenade_-_sql-connection.php", form);
	}

	private void StartSendingRun(string name, float time, int level, string run)
	{
		this.runSent = ScoreClientCommunication.SendRun(name, time, level, run);
	}

	private string GenerateRandomName(int length)
	{
		StringBuilder stringBuilder = new StringBuilder(length);
		for (int i = 0; i < length; i++)
		{
			// The int overload of Random.Range excludes its maximum, so every index stays inside
			// the string.
			stringBuilder.Append(ScoreClientCommunication.characters[UnityEngine.Random.Range(0, ScoreClientCommunication.characters.Length)]);
		}
		return stringBuilder.ToString();
	}

	private void DoScoreTransfers()
	{
		if (ScoreClientCommunication.scoresGet == null)
		{
			// A fetch starts when a pass over the levels is under way (counter above 1), when the
			// interval has elapsed, or when the clock has wrapped. With levelCount 3, finished
			// fetches move the counter 1, 2, 3, 4, and at 4 the done flag is set.
			if (ScoreClientCommunication.globalScoreLoadingForLevel > 1 || ScoreClientCommunication.SecondsOfCurrentYear - this.lastTimeReloadedGlobalScores > Blackboard.settings.scoreUpdateIntervalSeconds || ScoreClientCommunication.SecondsOfCurrentYear - this.lastTimeReloadedGlobalScores < 0)
			{
				if (ScoreClientCommunication.globalScoreLoadingForLevel <= Blackboard.settings.levelCount)
				{
					this.lastTimeReloadedGlobalScores = ScoreClientCommunication.SecondsOfCurrentYear;
					this.StartFetchingHighScores(ScoreClientCommunication.globalScoreLoadingForLevel);
				}
				else
				{
					this.doneReceivingGlobalScores = true;
				}
			}
		}
		else if (ScoreClientCommunication.scoresGet.isDone)
		{
			this.ParseScores(ScoreClientCommunication.scoresGet.text);
			ScoreClientCommunication.scoresGet = null;
			ScoreClientCommunication.globalScoreLoadingForLevel++;
		}
		// While runGet is finished, its text is copied into the settings on every frame.
		if (this.runGet != null && this.runGet.isDone)
		{
			Blackboard.settings.ghostReplayXml = this.runGet.text;
		}
	}

	private void ScoreSent(string report)
	{
		Debug.Log("Scores sent. Received: " + report);
	}

	private void ParseScores(string scoreText)
	{
		// A reply must begin with "OK". Otherwise the error flag is set and the tables stay
		// unchanged.
		if (!scoreText.StartsWith("OK"))
		{
			this.thereWasCommunicationError = true;
			Debug.LogError(scoreText);
			return;
		}
		string[] lines = scoreText.Split(new char[]
		{
			'\n'
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i];
			// The line index also serves as the place. The "OK" line sits at index 0, so the first
			// score line fills place 1. A line that doesn't match exactly once is skipped but
			// still uses up a place number.
			if (line != "OK")
			{
				MatchCollection matchCollection = this.scoreParse.Matches(line);
				if (matchCollection.Count == 1)
				{
					string name = matchCollection[0].Groups[1].Value;
					float time = 0f;
					// A failed parse leaves time 0 or level 0.
					float.TryParse(matchCollection[0].Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out time);
					int level = 0;
					int.TryParse(matchCollection[0].Groups[3].Value, out level);
					ScoreClientCommunication.SetGlobalScore(i, new ScoreEntry(name, time, level, matchCollection[0].Groups[4].Value, null));
				}
			}
		}
	}

	public static ScoreEntry GetGlobalScore(int level, int place)
	{
		// Places 1 to 10 map to indices 0 to 9, and the level must already be a key in the table.
		if (place < 1 || place > 10)
		{
			throw new ArgumentOutOfRangeException("Place was " + place);
		}
		return ScoreClientCommunication.globalScores[level][place - 1];
	}

	public static ScoreEntry GetLocalScore(int level, int place)
	{
		if (place < 1 || place > 10)
		{
			throw new ArgumentOutOfRangeException("Place was " + place);
		}
		return ScoreClientCommunication.localScores[level][place - 1];
	}

	public static ScoreEntry GetLocalScoreFromPrefs(int level, int place)
	{
		// Missing keys come back as an empty name and time 0, which other methods treat as an
		// empty place.
		ScoreEntry result = default(ScoreEntry);
		result.name = PlayerPrefs.GetString(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Name"
		}));
		result.time = PlayerPrefs.GetFloat(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Time"
		}));
		result.level = level;
		result.ghostXml = PlayerPrefs.GetString(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Run"
		}));
		return result;
	}

	private static void SetGlobalScore(int place, ScoreEntry se)
	{
		// Places outside 1 to 10 throw. Because ParseScores passes line indices here, at most ten
		// score lines may follow the "OK" line.
		if (place < 1 || place > 10)
		{
			throw new ArgumentOutOfRangeException("Place was " + place);
		}
		// The key is the entry's own level, read from the parsed line.
		ScoreClientCommunication.globalScores[se.level][place - 1] = se;
	}

	private static void SetLocalScore(int place, ScoreEntry se)
	{
		// Updates memory first, then the PlayerPrefs keys Local_Level{level}_Place{place} with
		// _Name, _Time and _Run suffixes.
		ScoreClientCommunication.localScores[se.level][place - 1] = se;
		PlayerPrefs.SetString(string.Concat(new object[]
		{
			"Local_Level",
			se.level,
			"_Place",
			place,
			"_Name"
		}), se.name);
		PlayerPrefs.SetFloat(string.Concat(new object[]
		{
			"Local_Level",
			se.level,
			"_Place",
			place,
			"_Time"
		}), se.time);
		// When ghostXml is null, any _Run value already stored for this place stays as it was.
		if (se.ghostXml != null)
		{
			PlayerPrefs.SetString(string.Concat(new object[]
			{
				"Local_Level",
				se.level,
				"_Place",
				place,
				"_Run"
			}), se.ghostXml);
		}
	}

	private static void SetLocalScoreEmpty(int place, int level)
	{
		ScoreClientCommunication.localScores[level][place - 1] = default(ScoreEntry);
		PlayerPrefs.SetString(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Name"
		}), null);
		PlayerPrefs.SetFloat(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Time"
		}), 0f);
		PlayerPrefs.SetString(string.Concat(new object[]
		{
			"Local_Level",
			level,
			"_Place",
			place,
			"_Run"
		}), null);
	}

	/// <summary>
	/// Merges the global and local tables, taking the lower time at each step, so the result is the
	/// ten best only when both tables are in ascending time order.
	/// </summary>
	internal List<ScoreEntry> GetTenBestScoresOverall(int level)
	{
		List<ScoreEntry> list = new List<ScoreEntry>(10);
		int localPlace = 1;
		int globalPlace = 1;
		// Each cursor moves at most once per pass, so after nine passes neither can exceed 10, and
		// the place checks never throw.
		for (int i = 1; i < 11; i++)
		{
			ScoreEntry globalScore = ScoreClientCommunication.GetGlobalScore(level, globalPlace);
			ScoreEntry localScore = ScoreClientCommunication.GetLocalScore(level, localPlace);
			// Both places empty: both cursors move on and nothing is added, so the list can hold
			// fewer than ten entries.
			if (globalScore.time < 0.001f && localScore.time < 0.001f)
			{
				localPlace++;
				globalPlace++;
			}
			else if (Mathf.Abs(localScore.time - globalScore.time) < 0.0001f && localScore.name == globalScore.name)
			{
				localPlace++;
				globalPlace++;
				list.Add(localScore);
			}
			else if (localScore.time <= 0.001f || (localScore.time >= globalScore.time && globalScore.time >= 0.001f))
			{
				globalPlace++;
				list.Add(globalScore);
			}
			else
			{
				localPlace++;
				list.Add(localScore);
			}
		}
		return list;
	}

	internal static List<ScoreEntry> GetTenBestLocalScores(int level)
	{
		// Returns a copy, so changes the caller makes never reach the table.
		return new List<ScoreEntry>(ScoreClientCommunication.localScores[level]);
	}

	internal static List<ScoreEntry> GetTenBestGlobalScores(int level)
	{
		return new List<ScoreEntry>(ScoreClientCommunication.globalScores[level]);
	}

	private static void SetLocalScores(int level, List<ScoreEntry> scores)
	{
		// Sorting uses ScoreEntry's own comparison. The first ten entries are written out, and any
		// places beyond the list are cleared in memory and in PlayerPrefs.
		scores.Sort();
		for (int i = 0; i < 10; i++)
		{
			if (i < scores.Count)
			{
				ScoreClientCommunication.SetLocalScore(i + 1, scores[i]);
			}
			else
			{
				ScoreClientCommunication.SetLocalScoreEmpty(i + 1, level);
			}
		}
	}

	internal static void AddLocalScore(ScoreEntry score)
	{
		Debug.Log("Adding score: " + score);
		List<ScoreEntry> list = ScoreClientCommunication.GetTenBestLocalScores(score.level);
		// That makes eleven entries, and the one that sorts last is dropped.
		list.Add(score);
		ScoreClientCommunication.SetLocalScores(score.level, list);
	}

	private void LoadLocalScores()
	{
		// Rebuilds levels 1 to levelCount from PlayerPrefs and assigns through the setter, which
		// satisfies the lazy getter.
		ScoreClientCommunication.localScores = new Dictionary<int, ScoreEntry[]>();
		for (int i = 1; i <= Blackboard.settings.levelCount; i++)
		{
			ScoreClientCommunication.localScores[i] = new ScoreEntry[10];
			for (int j = 1; j < 11; j++)
			{
				ScoreClientCommunication.localScores[i][j - 1] = ScoreClientCommunication.GetLocalScoreFromPrefs(i, j);
			}
		}
	}
}
