/*
 * Fixed joystick mode: the background stays put while a knob image follows the pointer inside the
 * range, and an outside marker replaces it beyond the range. A press runs the drag logic at once,
 * so the knob jumps to the touch point. Release and every enable change recentre both images on
 * the background, with only the knob shown.
 */
using UnityEngine;
using Assets.Target.Common.Controllers.UI.AdvancedButtonMode;
using UnityEngine.EventSystems;

namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public class FixedJoystick : ModeBase
    {
        public RectTransform BgEnableRT;

        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;

        /// <summary>
        /// Recentring happens on every change, so disabling in the middle of a drag also snaps the
        /// images back.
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
                DragInsideRT.gameObject.SetActive(mIsEnable);
                DragInsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
                DragOutsideRT.gameObject.SetActive(false);
                DragOutsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
            }
        }

        public override void Reset()
        {
            if (BgEnableRT == null||
                DragInsideRT==null||
                DragOutsideRT==null)
            {
                Debug.LogError("FixedJoystick 模式下背景，中心圆的图都不能为空");
                return;
            }
            IsEnable = true;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Vector2 axis;
            float strength;
            // The axis and strength are discarded; only the visual update matters here, because
            // AdvancedButton samples axes itself during drags.
            OnDrag(eventData,out axis,out strength);

        }

        public override void OnPointerUp()
        {
            base.OnPointerUp();
            DragInsideRT.gameObject.SetActive(true);
            DragInsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
            DragOutsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = BgEnableRT.anchoredPosition;
        }

        public override bool OnDrag(PointerEventData eventData,out Vector2 axis,out float strength)
        {
            Vector2 centerUiPosition = BgEnableRT.anchoredPosition;
            Vector2 dragUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 dragOutUiPosition;
            bool isInnerRange = calculateAxisAndStrength(centerUiPosition, dragUiPosition, out axis, out strength,out dragOutUiPosition);

            // The visuals use their own strict comparison. With RangeRadius 100 and the centre at
            // (0,0), a pointer at (30,40) is 50 away and moves the knob there. A pointer at
            // (60,80) is exactly 100 away, so the outside marker is shown at dragOutUiPosition
            // instead.
            float dis = Vector2.Distance(centerUiPosition,dragUiPosition);
            if(dis<RangeRadius)
            {
                // Unity's bool conversion skips images that are unassigned or destroyed.
                if (DragInsideRT)
                {
                    DragInsideRT.anchoredPosition = dragUiPosition;
                    DragInsideRT.gameObject.SetActive(true);
                }
                if (DragOutsideRT)
                {
                    DragOutsideRT.gameObject.SetActive(false);
                }
            }
            else
            {
                if (DragInsideRT)
                {
                    DragInsideRT.gameObject.SetActive(false);
                }
                if (DragOutsideRT)
                {
                    DragOutsideRT.anchoredPosition = dragOutUiPosition;
                    DragOutsideRT.gameObject.SetActive(true);
                }
            }
            return isInnerRange;
        }



    }
}
