/*
 * Holds a shape vertex as a position in the parent Transform's local space, plus a pending
 * changedPosition. The constructor starts both values equal. MoveTo and the ChangedWorldPosition
 * setter change only the pending value, and Trigger only sets a flag.
 */
using UnityEngine;

public class ControlPoint
{
	public int id;

	public Vector3 position;

	public Vector3 changedPosition;

	public bool triggered;

	public ControlPointType type;

	public Transform parent;

	public bool selected;

	public Vector3 WorldPosition
	{
		get
		{
			// The Vector3 becomes a Vector4 with w = 0, so the matrix applies only rotation and
			// scale, and adding parent.position supplies the translation; the setters undo these
			// two steps in reverse order.
			return (Vector3)(this.parent.localToWorldMatrix * this.position) + this.parent.position;
		}
		set
		{
			this.position = this.parent.worldToLocalMatrix * (value - this.parent.position);
		}
	}

	public Vector3 ChangedWorldPosition
	{
		get
		{
			return (Vector3)(this.parent.localToWorldMatrix * this.changedPosition) + this.parent.position;
		}
		set
		{
			this.changedPosition = this.parent.worldToLocalMatrix * (value - this.parent.position);
		}
	}

	public ControlPoint(int id, Vector3 localPosition, Transform parent, ControlPointType type)
	{
		this.id = id;
		this.position = localPosition;
		this.type = type;
		this.changedPosition = this.position;
		this.triggered = false;
		this.parent = parent;
	}

	public void Trigger()
	{
		this.triggered = true;
	}

	public void MoveTo(Vector3 position)
	{
		this.changedPosition = position;
	}
}
