/// <summary>
/// Delegate for handlers that take one GrenadeInfo and return nothing.
/// </summary>
public delegate void GhostRecordEvent(GrenadeInfo info);
