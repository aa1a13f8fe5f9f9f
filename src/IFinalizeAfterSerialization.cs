/// <summary>
/// Contract for types offering one parameterless FinalizeAfterSerialization step.
/// </summary>
public interface IFinalizeAfterSerialization
{
	void FinalizeAfterSerialization();
}
