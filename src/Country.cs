/// <summary>
/// Country values, numbered from 0 in declaration order.
/// </summary>
public enum Country
{
    China,
    America,
    Korea,
    Russian,
    Japan,
}
