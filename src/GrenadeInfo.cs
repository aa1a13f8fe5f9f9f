/// <summary>
/// Declares a class with no members; an instance carries only its type.
/// </summary>
public class GrenadeInfo
{
}
