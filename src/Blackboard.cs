/*
 * Static slots shared by all code: settings, the scoring component and the player object.
 */
using UnityEngine;

public static class Blackboard
{
	public static Settings settings = new Settings();

	public static ScoreClientCommunication scoring;

	public static GameObject playerCharacter;
}
