/*
 * Component holding a serialized two-element int array, FixPosotion.
 */
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    public class MuzzleContainer : MonoBehaviour
    {
        [SerializeField]
        public int[] FixPosotion = new int[2];
    }
}
