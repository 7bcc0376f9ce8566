/*
 * A floating joystick. On pointer down, the background and centre point jump to the touch
 * position, which becomes the drag origin in mPointerDownUiPosition. Each drag measures the finger
 * against that origin through the base calculateAxisAndStrength. When the finger passes
 * RangeRadius, the origin is pulled along so it trails the finger at that radius. Pointer up and
 * the IsEnable setter put every image back at OrginalUiPosition. Reset must run first with all
 * four RectTransforms assigned, because every other member dereferences them without checks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public class FollowJoystick : ModeBase
    {
        /// <summary>
        /// Rest position in ParentRT's local space that the IsEnable setter and OnPointerUp return
        /// all four images to.
        /// </summary>
        public Vector2 OrginalUiPosition;
        public RectTransform BgEnableRT;
        public RectTransform BgPointRT;
        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;

        /// <summary>
        /// Either value snaps all images back to rest, and only DragInsideRT's visibility follows
        /// the value; BgPointRT and DragOutsideRT are hidden in both cases.
        /// </summary>
        public override bool IsEnable
        {
            get { return mIsEnable; }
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
            // If any image is missing, this logs and returns without enabling, so the IsEnable
            // setter never touches a null RectTransform.
            if (null == BgEnableRT || null == BgPointRT || null == DragInsideRT || null == DragOutsideRT)
            {
                Debug.LogError("FollowJoystick 模式下背景，中心圆的图都不能为空");
                return;
            }
            IsEnable = true;
        }

        /// <summary>
        /// Origin of the current drag in UI space: set on pointer down, then moved by trace-finger
        /// dragging.
        /// </summary>
        private Vector2 mPointerDownUiPosition;

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            mPointerDownUiPosition = screenPosition2UIPosition(eventData.position);

            BgEnableRT.anchoredPosition = mPointerDownUiPosition;
            BgPointRT.anchoredPosition = mPointerDownUiPosition;
            BgPointRT.gameObject.SetActive(true);

            Vector2 axis;
            float strength;
            // Running one drag step right away switches the images to the dragging layout on
            // touch; the axis and strength results are discarded.
            OnDrag(eventData, out axis, out strength);

        }

        public override void OnPointerUp()
        {
            // Same layout as setting IsEnable, except DragInsideRT is shown whatever the enable
            // state is.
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
        /// Keeps the origin fixed and draws the outer knob at the finger, moved onto the
        /// RangeRadius circle once the finger reaches it.
        /// </summary>
        private bool onHandleNormalDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            var originUiPosition = mPointerDownUiPosition;
            var screenUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 fingerPosition;
            bool isInnerRange = calculateAxisAndStrength(originUiPosition, screenUiPosition, out axis, out strength, out fingerPosition);

            float distance = Vector2.Distance(originUiPosition, screenUiPosition);
            DragInsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = screenUiPosition;
            DragOutsideRT.gameObject.SetActive(true);


            if (distance >= RangeRadius)
            {
                DragOutsideRT.anchoredPosition = fingerPosition;
            }
            return isInnerRange;
        }

        /// <summary>
        /// Axis and strength are computed before the origin moves, so strength is capped at 1 by
        /// the clamped finger position, while the knob is drawn at the unclamped finger position.
        /// </summary>
        private bool onHandleDragWithTraceFinger(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            var originUiPosition = mPointerDownUiPosition;
            var screenUiPosition = screenPosition2UIPosition(eventData.position);
            Vector2 fingerPosition;
            var isInnerRange = calculateAxisAndStrength(originUiPosition, screenUiPosition, out axis, out strength, out fingerPosition);

            float distance = Vector2.Distance(originUiPosition, screenUiPosition);
            DragInsideRT.gameObject.SetActive(false);
            DragOutsideRT.anchoredPosition = screenUiPosition;
            DragOutsideRT.gameObject.SetActive(true);

            if (distance >= RangeRadius)
            {
                var finalUiPosition = screenPosition2UIPosition(eventData.position);
                // Moves the origin toward the finger by (d - R) / d so it ends exactly R away:
                // with R = 100, origin (0,0) and finger (150,0), t = 50/150 and the new origin is
                // (50,0).
                mPointerDownUiPosition = Vector2.Lerp(mPointerDownUiPosition, finalUiPosition,
                    (distance - RangeRadius) / distance);

                BgEnableRT.anchoredPosition = mPointerDownUiPosition;
                BgPointRT.anchoredPosition = mPointerDownUiPosition;
            }
            return isInnerRange;
        }

        /// <summary>
        /// Returns whether the finger is beyond CoreRadius, with axis and strength filled in by the
        /// handler.
        /// </summary>
        public override bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            var traceFinger = true;
            if (traceFinger)
            {
                return onHandleDragWithTraceFinger(eventData, out axis, out strength);
            }
            return onHandleNormalDrag(eventData, out axis, out strength);
        }
    }
}
