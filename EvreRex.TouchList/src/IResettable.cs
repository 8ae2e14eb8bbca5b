/// <summary>
/// Contract with a single parameterless Reset call that returns no value.
/// </summary>
internal interface IResettable
{
    void Reset();
}
