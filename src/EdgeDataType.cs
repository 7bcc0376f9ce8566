/// <summary>
/// The kind of an EdgeData record.
/// </summary>
public enum EdgeDataType
{
}
