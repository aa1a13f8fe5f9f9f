/*
 * Stretches the object along x to the music or sound-effects volume from settings, refreshed every
 * frame. Start always uses the music volume.
 */
using UnityEngine;

public class VolumeScaler : MonoBehaviour
{
	public bool isMusicBar = true;

	private void Start()
	{
		base.transform.localScale = new Vector3(Blackboard.settings.volumeMusic, 1f, 1f);
	}

	private void Update()
	{
		if (this.isMusicBar)
		{
			base.transform.localScale = new Vector3(Blackboard.settings.volumeMusic, 1f, 1f);
		}
		else
		{
			base.transform.localScale = new Vector3(Blackboard.settings.volumeSfx, 1f, 1f);
		}
	}
}
