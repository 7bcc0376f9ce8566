/// <summary>
/// One ray of an EdgeData record.
/// </summary>
public class RayData
{
}
