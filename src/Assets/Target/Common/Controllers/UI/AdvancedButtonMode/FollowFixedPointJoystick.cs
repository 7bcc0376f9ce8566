/*
 * Floating joystick mode: a press moves the background and a centre marker to the touch point,
 * which becomes the centre for axis calculations. Release returns every image to
 * OrginalUiPosition. During a drag the knob is hidden and the outside marker tracks the pointer,
 * held at dragOutUiPosition once the pointer is RangeRadius or more away. OnDrag chooses between a
 * fixed-centre handler and one that pulls the centre along behind the finger.
 */
using UnityEngine;
using Assets.Target.Common.Controllers.UI.AdvancedButtonMode;
using UnityEngine.EventSystems;

namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public class FollowFixedPointJoystick : ModeBase
    {
        public Vector2 OrginalUiPosition;
        public RectTransform BgEnableRT;
        public RectTransform BgPointRT;
        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;

        /// <summary>
        /// Centre of the current press in UI coordinates, set on pointer down and moved during a
        /// drag only by the finger-tracing handler.
        /// </summary>
        private Vector2 mPointerDownUiPosition;

        /// <summary>
        /// Enable changes also send the background home, so disabling mid-drag drops the floating
        /// position; while enabled, only the knob stays visible.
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
                BgEnableRT.anchoredPosition = OrginalUiPosition;
                DragInsideRT.gameObject.SetActive(mIsEnable);
                DragInsideRT.anchoredPosition = OrginalUiPosition;
                BgPointRT.gameObject.SetActive(false);
                BgPointRT.anchoredPosition = OrginalUiPosition;
                DragOutsideRT.gameObject.SetActive(false);
                DragOutsideRT.anchoredPosition = OrginalUiPosition;
            }
        }

        public override void Reset()
        {
            if (BgEnableRT == null
                || BgPointRT == null
                || DragInsideRT == null
                || DragOutsideRT == null)
            {
                Debug.LogError("FollowJoystick 模式下背景，中心圆的图都不能为空");
                return;
            }
            IsEnable = true;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // Stored before OnDrag runs, because both drag handlers measure from it.
            mPointerDownUiPosition = screenPosition2UIPosition(eventData.position);
            BgEnableRT.anchoredPosition = mPointerDownUiPosition;
            BgPointRT.anchoredPosition = mPointerDownUiPosition;
            BgPointRT.gameObject.SetActive(true);
            Vector2 axis;
            float strength;
            OnDrag(eventData, out axis, out strength);

        }

        public override void OnPointerUp()
        {
            base.OnPointerUp();
            BgEnableRT.anchoredPosition = OrginalUiPosition;
            DragInsideRT.gameObject.SetActive(true);
            DragInsideRT.anchoredPosition = OrginalUiPosition;
            BgPointRT.gameObject.SetActive(false);
            BgPointRT.anchoredPosition = OrginalUiPosition;
            DragOutsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = OrginalUiPosition;
        }
        /// <summary>
        /// Even with the pointer on the centre, the outside marker replaces the knob. At
        /// RangeRadius or more it moves to dragOutUiPosition; otherwise it sits under the pointer.
        /// </summary>
        private bool onHandleNormalDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            Vector2 centerUiPosition = mPointerDownUiPosition;
            Vector2 dragUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 dragOutUiPosition;
            bool isInnerRange = calculateAxisAndStrength(centerUiPosition, dragUiPosition, out axis, out strength, out dragOutUiPosition);

            float dis = Vector2.Distance(centerUiPosition, dragUiPosition);

            DragInsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = dragUiPosition;
            DragOutsideRT.gameObject.SetActive(true);
            if (dis >= RangeRadius)
            {
                DragOutsideRT.anchoredPosition = dragOutUiPosition;
            }

            return isInnerRange;
        }


        /// <summary>
        /// Pulls the centre toward the pointer so that the pointer ends exactly RangeRadius away.
        /// Centre (0,0), pointer (150,0) and RangeRadius 100 give t = 50/150 and a new centre of
        /// (50,0). Axis and strength are computed before the move, so they are measured from the
        /// old centre.
        /// </summary>
        private bool onHandleDragWithTraceFinger(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            Vector2 pointerDownUiPosition = mPointerDownUiPosition;
            Vector2 dragUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 dragOutUiPosition;
            bool isInnerRange = calculateAxisAndStrength(pointerDownUiPosition, dragUiPosition, out axis, out strength, out dragOutUiPosition);

            float dis = Vector2.Distance(pointerDownUiPosition, dragUiPosition);

            DragInsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = dragUiPosition;
            DragOutsideRT.gameObject.SetActive(true);

            if (dis >= RangeRadius)
            {
                Vector2 tempUiPosition = screenPosition2UIPosition(eventData.position);
                mPointerDownUiPosition = Vector2.Lerp(mPointerDownUiPosition, tempUiPosition, (dis - RangeRadius) / dis);

                BgEnableRT.anchoredPosition = mPointerDownUiPosition;
                BgPointRT.anchoredPosition = mPointerDownUiPosition;
            }


            return isInnerRange;
        }
        public override bool OnDrag(PointerEventData eventData,out Vector2 axis,out float strength)
        {
            // The local flag is false here, so onHandleNormalDrag handles each call and the press
            // point stays the centre for the whole drag.
            bool enableTraceFinger = false;
            if (enableTraceFinger)
            {
                return onHandleDragWithTraceFinger(eventData, out axis, out strength);
            }
            else
            {
                return onHandleNormalDrag(eventData, out axis, out strength);
            }
        }

    }
}
