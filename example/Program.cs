// The start: plays the engine's part for one scene. It sends a run with SendRun, creates the scene's objects
// with the game's own components, runs frames until every level's global scores are in (10 seconds at most),
// and prints what the scene holds. example/run starts it with the score server stand-in.
using System;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Formats each component with two decimals, so (0.1, 0, 0.05) prints as (0.10, 0.00, 0.05).
	/// </summary>
	private static string Show(Vector3 v) => string.Format("({0:0.00}, {1:0.00}, {2:0.00})", v.x, v.y, v.z);

	/// <summary>
	/// Prints x, y, z and w in that order, with three decimals each.
	/// </summary>
	private static string Show(Quaternion q) => string.Format("({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", q.x, q.y, q.z, q.w);

	public static void Main()
	{
		WWW sent = ScoreClientCommunication.SendRun("Example", 39.5f, 1, "<run/>");
		// isDone also turns true when the request fails, so a server that is down does not hold
		// this loop; the loop polls every 10 ms.
		while (!sent.isDone)
		{
			Thread.Sleep(10);
		}
		// Its Awake runs at once, and its Start runs on the first RunFrame.
		new GameObject("Scoring").AddComponent<ScoreClientCommunication>();
		Transform player = new GameObject("Player").transform;
		// This must be set before the follower's first frame, because the follower tracks the
		// object held here.
		Blackboard.playerCharacter = player.gameObject;
		Transform follower = new GameObject("Follower").AddComponent<TrackPlayerAtConstantOffset>().transform;
		// This is set after AddComponent, so Awake saw the follower at the origin; only Start and
		// Update, which run on frames, see this position.
		follower.position = new Vector3(0f, 2f, -5f);
		Transform wobbler = new GameObject("Wobbler").AddComponent<SpinALittle>().transform;
		Transform spinner = new GameObject("Spinner").AddComponent<SpinAllAround>().transform;
		Transform musicBar = new GameObject("MusicBar").AddComponent<VolumeScaler>().transform;
		VolumeScaler sfxBar = new GameObject("SfxBar").AddComponent<VolumeScaler>();
		// This is set after Awake has run; the bar then follows the sound effects volume (1 by
		// default) rather than the music volume (0.7).
		sfxBar.isMusicBar = false;
		PolygonShape shape = new GameObject("Shape").AddComponent<PolygonShape>();
		// The corners form an L-shaped outline of 6 corners with an area of 3, the same concave
		// outline the shape tests use.
		shape.corners.AddRange(new[] { new Vector3(0f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(2f, 1f, 0f), new Vector3(1f, 1f, 0f), new Vector3(1f, 2f, 0f), new Vector3(0f, 2f, 0f) });
		shape.GenerateMesh();
		Mesh mesh = shape.GetComponent<MeshFilter>().sharedMesh;
		// triangles holds three indices per triangle; 6 corners triangulate into 6 - 2 = 4
		// triangles.
		Console.WriteLine("shape: " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles");
		shape.Extrude();
		// Extrude changes this same Mesh object in place, so mesh needs no new lookup to show the
		// new counts.
		Console.WriteLine("extruded shape: " + mesh.vertices.Length + " vertices, " + mesh.triangles.Length / 3 + " triangles");
		DateTime end = DateTime.Now.AddSeconds(10);
		// At least 20 frames run; after that the loop continues while globalScoreLoadingForLevel
		// is still at or below levelCount (5 by default, so it stops on reaching 6), but never
		// past the 10-second deadline.
		for (int frame = 1; frame <= 20 || (ScoreClientCommunication.globalScoreLoadingForLevel <= Blackboard.settings.levelCount && DateTime.Now < end); frame++)
		{
			// The player moves 0.1 in x and 0.05 in z before each frame, so at frame 20 it prints
			// as (2.00, 0.00, 1.00).
			player.position += new Vector3(0.1f, 0f, 0.05f);
			Scene.RunFrame();
			// The score requests complete on other threads, and this pause gives them time between
			// frames.
			Thread.Sleep(10);
			if (frame == 1 || frame == 20)
			{
				Console.WriteLine("frame " + frame + ": player " + Program.Show(player.position) + ", follower " + Program.Show(follower.position));
				Console.WriteLine("  wobbler rotation " + Program.Show(wobbler.rotation) + ", spinner rotation " + Program.Show(spinner.rotation));
				Console.WriteLine("  music bar x scale " + musicBar.localScale.x + ", sound effects bar x scale " + sfxBar.transform.localScale.x);
			}
		}
		for (int level = 1; level <= Blackboard.settings.levelCount; level++)
		{
			Console.WriteLine("level " + level + " global top ten:");
			for (int place = 1; place <= 10; place++)
			{
				ScoreEntry entry = ScoreClientCommunication.GetGlobalScore(level, place);
				// A place with no entry has a time below 0.001, which ScoreEntry treats as empty,
				// so that place is skipped.
				if (entry.time >= 0.001f)
				{
					Console.WriteLine("  " + place + ". " + entry.name + " " + entry.time);
				}
			}
		}
	}
}
