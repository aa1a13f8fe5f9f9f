/// <summary>
/// The four kinds a ControlPoint can carry: move, delete, add, select.
/// </summary>
public enum ControlPointType
{
	move,
	delete,
	add,
	select
}
