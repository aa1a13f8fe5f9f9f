/*
 * Keeps the object at the offset from the player captured at Start, and does nothing while
 * Blackboard.playerCharacter is null. If there is no player at Start, the offset stays zero.
 */
using UnityEngine;

public class TrackPlayerAtConstantOffset : MonoBehaviour
{
	private Vector3 offset;

	private void Start()
	{
		if (Blackboard.playerCharacter == null)
		{
			return;
		}
		this.offset = Blackboard.playerCharacter.transform.position - base.transform.position;
	}

	private void Update()
	{
		if (Blackboard.playerCharacter == null)
		{
			return;
		}
		base.transform.position = Blackboard.playerCharacter.transform.position - this.offset;
	}
}
