/*
 * Wobbles the object's local rotation about its own up, forward and right axes, using products of
 * sines and cosines of time. A random phase offset of up to 100 keeps separate copies out of step.
 */
using UnityEngine;

public class SpinALittle : MonoBehaviour
{
	private Transform t;
	private float offset = 100f;

	private void Awake()
	{
		this.t = base.transform;
		this.offset *= Random.value;
	}

	private void Update()
	{
		float phase = Time.time + this.offset;
		this.t.localRotation = Quaternion.AngleAxis(Mathf.Sin(phase * 0.9f) * Mathf.Cos(phase * 1.4f) * 50f, this.t.up) * Quaternion.AngleAxis(Mathf.Sin(phase * 0.8f) * Mathf.Cos(phase * 2f) * 20f, this.t.forward) * Quaternion.AngleAxis(Mathf.Sin(phase * 0.7f) * Mathf.Cos(phase * 1.3f) * 10f + 20f, this.t.right);
	}
}
