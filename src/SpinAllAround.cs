/*
 * Each frame rotates the object 2 degrees about an axis that drifts with time.
 */
using UnityEngine;

public class SpinAllAround : MonoBehaviour
{
	private Vector3 spinAxis = Vector3.zero;

	private void Awake()
	{
	}

	private void Update()
	{
		this.spinAxis = new Vector3(Time.time, Time.time * 2f + 120f, Time.time * 3f + 240f);
		base.transform.rotation *= Quaternion.AngleAxis(2f, this.spinAxis);
	}
}
