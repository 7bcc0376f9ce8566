/*
 * Stores a fixed-point position as three serialized raw ints; FixPosition builds a FixVec3 from
 * them with new Fix(raw), and its setter writes each component's Raw back.
 */
using DALRITRO.Basic.FixNum;
using UnityEngine;

public class FixPositionRecorder : MonoBehaviour
{
    [SerializeField]
    public int xRaw;
    [SerializeField]
    public int yRaw;
    [SerializeField]
    public int zRaw;

    public FixVec3 FixPosition
    {
        get
        {
            return new FixVec3(new Fix(xRaw), new Fix(yRaw), new Fix(zRaw));
        }
        set
        {
            this.xRaw = value.X.Raw;
            this.yRaw = value.Y.Raw;
            this.zRaw = value.Z.Raw;
        }
    }
}
