/*
 * Plain-button mode: the enabled and disabled backgrounds show the enable state, a halo appears
 * while the pointer is down, and drags report an axis measured from the enabled background's
 * anchored position.
 */
using UnityEngine;
using Assets.Target.Common.Controllers.UI.AdvancedButtonMode;
using UnityEngine.EventSystems;

namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public class Button : ModeBase
    {
        public RectTransform BgEnableRT;
        public RectTransform BgDisableRT;

        public RectTransform BgHaloRT;

        /// <summary>
        /// The setter dereferences all three RectTransforms; Reset checks them first and returns
        /// without applying any state when one is missing.
        /// </summary>
        public override bool IsEnable
        {
            get
            {
                return mIsEnable;
            }
            set
            {
                mIsEnable = value;
                BgEnableRT.gameObject.SetActive(mIsEnable);
                BgDisableRT.gameObject.SetActive(!mIsEnable);
                BgHaloRT.gameObject.SetActive(false);
            }
        }

        public override void Reset()
        {
            if (BgEnableRT == null||
                BgDisableRT==null||
                BgHaloRT==null)
            {
                Debug.LogError("Button 模式下按钮的背景图不能为空");
                return;
            }
            IsEnable = true;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            BgHaloRT.gameObject.SetActive(true);
        }

        public override void OnPointerUp()
        {
            base.OnPointerUp();
            BgHaloRT.gameObject.SetActive(false);
        }

        /// <summary>
        /// Moves no visuals; it only converts the pointer into an axis and strength around the
        /// background and returns the base calculation's result.
        /// </summary>
        public override bool OnDrag(PointerEventData eventData,out Vector2 axis,out float strength)
        {
            Vector2 centerUiPosition = BgEnableRT.anchoredPosition;
            Vector2 dragUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 dragOutUiPosition;
            bool isInnerRange = calculateAxisAndStrength(centerUiPosition, dragUiPosition, out axis, out strength, out dragOutUiPosition);
            return isInnerRange;
        }

    }
}
