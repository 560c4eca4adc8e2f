/// <summary>
/// Declares one method, Reset, that every implementing type must provide.
/// </summary>
public interface IPoolableObject
{
    void Reset();
}
