using System;
using UnityEngine;

public class SpinALittle : MonoBehaviour
{
	private Transform t;
	private float offset = 100f;

	private void Awake()
	{
		this.t = base.transform;
		this.offset *= UnityEngine.Random.value;
	}

	private void Update()
	{
		float num = Time.time + this.offset;
		this.t.localRotation = Quaternion.AngleAxis(Mathf.Sin(num * 0.9f) * Mathf.Cos(num * 1.4f) * 50f, this.t.up) * Quaternion.AngleAxis(Mathf.Sin(num * 0.8f) * Mathf.Cos(num * 2f) * 20f, this.t.forward) * Quaternion.AngleAxis(Mathf.Sin(num * 0.7f) * Mathf.Cos(num * 1.3f) * 10f + 20f, this.t.right);
	}
}
