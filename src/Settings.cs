/// <summary>
/// Holds game-wide settings with their defaults: version number, level count, the update check and
/// score refresh intervals, the server addresses for version, download and ghost run lookups, and
/// the music and sound volumes.
/// </summary>
public class Settings
{
	public int versionNumber = 1;

	public int levelCount = 5;

	public int updateCheckIntervalMinutes = 60;

	public int scoreUpdateIntervalSeconds = 60;

	public string updateCheckURL = "http://scores.example/functions/version.txt";

	public string updateDownloadURL = "http://scores.example/functions/download-url.txt";

	public string ghostRunUrlUrl = "http://scores.example/functions/ghost-run-url.txt";

	public string ghostRunUrl = "";

	public string ghostReplayXml;

	public float volumeMusic = 0.7f;

	public float volumeSfx = 1f;
}
