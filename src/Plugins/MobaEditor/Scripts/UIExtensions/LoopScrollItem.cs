/*
 * An entry of a looping scroll view. ScrollerView must be set before Index, because the Index
 * setter uses the view to position, rename and refresh the item. Awake fixes centre anchors and a
 * top-left pivot, so the position from GetPosition is where the item's top-left corner lands.
 */
using System;
using UnityEngine;


namespace Plugins.MobaEditor.Scripts.UIExtensions
{
    /// <summary>
    /// 循环滚动一个项目实体
    /// </summary>
    public class LoopScrollItem : MonoBehaviour
    {

        #region protect 变量
        private LoopScrollerView _loopScrollerView;
        private int _index;
        #endregion

        #region public 方法

        public LoopScrollerView ScrollerView
        {
            set { _loopScrollerView = value; }
        }

        public int Index
        {
            get { return _index; }
            set
            {
                _index = value;
                // Index 7 places the item via GetPosition(7), names it "Item_007" (D3 pads to
                // three digits; larger numbers keep all digits), and then asks the view to update
                // it.
                transform.localPosition = _loopScrollerView.GetPosition(_index);
                gameObject.name = "Item_" + _index.ToString("D3");
                _loopScrollerView.UpdateItem(_index);
            }
        }

        #endregion
        #region Unity 方法

        private void Awake()
        {
            // The cast assumes a UI object; a plain Transform would give null here.
            RectTransform rectTransform = transform as RectTransform;
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0, 1.0f);
            rectTransform.localScale = Vector3.one;
        }

        #endregion
    }


}
