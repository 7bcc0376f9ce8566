using UnityEngine;
using UnityEngine.Events;

namespace Plugins.MobaEditor.Scripts.UIExtensions
{
    /// <summary>
    /// 循环滚动视图: one column of items made from ItemTemplate, running downwards from the view's
    /// centre and centred across it.
    /// </summary>
    public class LoopScrollerView : MonoBehaviour
    {
        /// <summary>
        /// Needs a RectTransform and a LoopScrollItem.
        /// </summary>
        public GameObject ItemTemplate;
        public int ItemCount;
        public Vector2 ItemSize;
        public float Spacing;

        /// <summary>
        /// Gets the index of each item that is placed, so its content can be filled in.
        /// </summary>
        public UnityEvent<int> OnUpdateItem = new UnityEvent<int>();

        void Start()
        {
            for (int i = 0; i < ItemCount; i++)
            {
                var item = Instantiate(ItemTemplate, transform).GetComponent<LoopScrollItem>();
                item.ScrollerView = this;
                item.Index = i;
            }
        }

        /// <summary>
        /// The top-left corner of the item, relative to the view's centre. With a height of 50 and a
        /// spacing of 10, item 2 starts 120 below the first.
        /// </summary>
        public Vector3 GetPosition(int index)
        {
            return new Vector3(-ItemSize.x / 2, -index * (ItemSize.y + Spacing), 0);
        }

        public void UpdateItem(int index)
        {
            OnUpdateItem.Invoke(index);
        }
    }
}
