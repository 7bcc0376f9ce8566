/// <summary>
/// Holds an edge type together with a first and a second ray.
/// </summary>
public class EdgeData
{
    public EdgeDataType mType;
    public RayData m_firstRay;
    public RayData m_secondRay;
}
