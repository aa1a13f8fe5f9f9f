/// <summary>
/// Delegate for handlers that receive one ControlPoint and return nothing.
/// </summary>
public delegate void SetControlPoint(ControlPoint cp);
