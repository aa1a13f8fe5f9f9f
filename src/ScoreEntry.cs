/*
 * Holds one score's name, time, level and ghost run data, ordered by time, with any time under
 * 0.001 counted as an empty slot.
 */
using System;

public struct ScoreEntry : IComparable<ScoreEntry>
{
	public string name;

	public float time;

	public int level;

	public string ghostRunFilename;

	public string ghostXml;

	public ScoreEntry(string name, float time, int level, string ghostRunFilename, string ghostXml)
	{
		this.name = name;
		this.time = time;
		this.level = level;
		this.ghostRunFilename = ghostRunFilename;
		this.ghostXml = ghostXml;
	}

	// Shorter time first; an empty entry after every real one.
	public int CompareTo(ScoreEntry other)
	{
		bool empty = this.time < 0.001f;
		bool otherEmpty = other.time < 0.001f;
		if (empty != otherEmpty)
		{
			// false sorts before true, so comparing an empty entry with a real one gives 1 and the
			// real one comes first.
			return empty.CompareTo(otherEmpty);
		}
		return this.time.CompareTo(other.time);
	}
}
