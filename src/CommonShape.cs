/*
 * Base class for editable mesh shapes. Its Inspector-hidden flags hold editing modes, and
 * subclasses build the mesh and read or replace control points. Extrude hands the work to an
 * ExtrudeVolume on the same GameObject, adding one if none exists.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CommonShape : MonoBehaviour
{
	[HideInInspector]
	public bool lockZ = true;

	[HideInInspector]
	public bool lockXY;

	[HideInInspector]
	public bool hideEditor;

	[HideInInspector]
	public bool nodeDeletionMode;

	[HideInInspector]
	public bool nodeAdditionMode;

	[HideInInspector]
	public bool constantExtrusion;

	private ExtrudeVolume _extruder;

	public ExtrudeVolume Extruder
	{
		get
		{
			// The component is looked up again whenever the cached value is null, so one added by
			// Extrude is found on the next read.
			if (this._extruder == null)
			{
				this._extruder = base.gameObject.GetComponent<ExtrudeVolume>();
			}
			return this._extruder;
		}
	}

	public void Extrude()
	{
		if (this.Extruder == null)
		{
			base.gameObject.AddComponent<ExtrudeVolume>();
		}
		this.Extruder.Extrude();
	}

	public abstract void GenerateMesh();

	public abstract List<ControlPoint> GetControlPoints();

	public abstract void SetControlPoint(ControlPoint controlPoint);
}
