/*
 * Component holding a shadow Transform and a serialized FixVec2 position exposed through a plain
 * get/set property.
 */
using DALRITRO.Basic.FixNum;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GemMineController : MonoBehaviour
{
    public Transform ShadowTrans;

    [SerializeField] private FixVec2 position;


    public FixVec2 Position
    {
        get
        {
            return position;
        }
        set
        {
            position = value;
        }
    }
}
