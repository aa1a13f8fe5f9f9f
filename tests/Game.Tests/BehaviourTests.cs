/*
 * Tests the scene's behaviour components one frame at a time through Scene.RunFrame. The
 * constructor runs before each test and empties the static scene and settings so no test sees
 * another's objects. Each test adds a component, runs frames, and checks its rotation, position or
 * x scale against fixed bounds, angles or offsets.
 */
using System;
using UnityEngine;
using Xunit;

public class BehaviourTests
{
	public BehaviourTests()
	{
		Scene.Clear();
		Blackboard.settings = new Settings();
	}

	/// <summary>
	/// Returns the angle between two rotations in degrees as 2·acos(|dot|); the abs treats q and -q
	/// as the same rotation, and the cap at 1 guards acos against rounding. A dot of cos(1°) gives
	/// 2°.
	/// </summary>
	private static double Angle(Quaternion a, Quaternion b)
	{
		double dot = Math.Min(1.0, Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w));
		return 2.0 * Math.Acos(dot) * 180.0 / Math.PI;
	}

	[Fact]
	public void SpinALittleWobblesWithinItsBounds()
	{
		Transform wobbler = new GameObject("wobbler").AddComponent<SpinALittle>().transform;
		for (int i = 0; i < 50; i++)
		{
			Quaternion before = wobbler.rotation;
			Scene.RunFrame();
			Assert.NotEqual(before, wobbler.rotation);
			// Each frame the wobbler must move, yet stay between 0.1 and 100 degrees from where it
			// started.
			Assert.InRange(BehaviourTests.Angle(Quaternion.identity, wobbler.rotation), 0.1, 100.0);
		}
	}

	[Fact]
	public void SpinAllAroundTurnsTwoDegreesAFrame()
	{
		Transform spinner = new GameObject("spinner").AddComponent<SpinAllAround>().transform;
		for (int i = 0; i < 5; i++)
		{
			Quaternion before = spinner.rotation;
			Scene.RunFrame();
			// This is checked to 2 decimal places, so each frame's turn must be 2 degrees within
			// 0.005.
			Assert.Equal(2.0, BehaviourTests.Angle(before, spinner.rotation), 2);
		}
	}

	[Fact]
	public void FollowerKeepsItsOffsetAsThePlayerMoves()
	{
		Blackboard.playerCharacter = new GameObject("player");
		Transform follower = new GameObject("follower").AddComponent<TrackPlayerAtConstantOffset>().transform;
		follower.position = new Vector3(0f, 2f, -5f);
		// The first frame runs Start with the player at the origin, fixing the offset (0, 2, -5)
		// that each later frame must keep.
		Scene.RunFrame();
		for (int i = 1; i <= 3; i++)
		{
			Blackboard.playerCharacter.transform.position = new Vector3(i, 0f, 2f * i);
			Scene.RunFrame();
			Assert.Equal(new Vector3(i, 2f, 2f * i - 5f), follower.position);
		}
	}

	[Fact]
	public void VolumeBarsFollowMusicOrSoundEffectsVolume()
	{
		Transform music = new GameObject("music").AddComponent<VolumeScaler>().transform;
		VolumeScaler sfx = new GameObject("sfx").AddComponent<VolumeScaler>();
		sfx.isMusicBar = false;
		Blackboard.settings.volumeMusic = 0.25f;
		Blackboard.settings.volumeSfx = 0.75f;
		// One frame is enough to copy the volumes into the bars' x scale.
		Scene.RunFrame();
		Assert.Equal(0.25f, music.localScale.x);
		Assert.Equal(0.75f, sfx.transform.localScale.x);
		Blackboard.settings.volumeMusic = 0.5f;
		// The bars read the volume again on later frames, so a changed setting shows after the
		// next frame.
		Scene.RunFrame();
		Assert.Equal(0.5f, music.localScale.x);
	}
}
