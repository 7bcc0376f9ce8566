/*
 * Abstract base for the advanced button modes. It holds the radii, plus the parent RectTransform
 * and Canvas used to convert screen points into local UI coordinates. It supplies do-nothing
 * pointer handlers and the shared axis and strength maths that subclasses call while dragging.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Target.Common.Controllers.UI.AdvancedButtonMode
{
    public abstract class ModeBase
    {
        /// <summary>
        /// Unclamped drag distance must exceed this for calculateAxisAndStrength to return true.
        /// </summary>
        public float CoreRadius; //控制可用的最小范围
        public float RangeRadius;
        public RectTransform ParentRT;
        public Canvas Canvas;
        protected bool mIsEnable;

        public abstract void Reset();

        protected Vector2 screenPosition2UIPosition(Vector2 screenPosition)
        {
            var parentRT = ParentRT;
            var camera = Canvas.worldCamera;
            Vector2 res;
            // The bool result of the conversion is ignored, so res is returned even when the point
            // cannot be mapped.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRT, screenPosition, camera, out res);
            return res;
        }

        /// <summary>
        /// Axis is the unit vector from origin to finger. fingerPosition is clamped onto the
        /// RangeRadius circle, and strength is the clamped distance over RangeRadius, so it runs
        /// from 0 to 1. With R = 100, a distance of 40 gives 0.4; a distance of 250 clamps to 100
        /// and gives 1.
        /// </summary>
        protected bool calculateAxisAndStrength(Vector2 originPosition, Vector2 uiPosition, out Vector2 axis, out float strength, out Vector2 fingerPosition)
        {
            float screenPressDistance = Vector2.Distance(originPosition, uiPosition);
            axis = uiPosition - originPosition;
            axis.Normalize();

            if (screenPressDistance < RangeRadius)
            {
                fingerPosition = uiPosition;
            }
            else
            {
                fingerPosition = axis * RangeRadius + originPosition;
            }

            float distanceToUserPress = Vector2.Distance(originPosition, fingerPosition);
            // A zero distance sets strength to 0 directly instead of dividing.
            if (distanceToUserPress == 0.0f)
            {
                //用户并没有进行滑动
                strength = 0.0f;
            }
            else
            {
                strength = distanceToUserPress/RangeRadius;
            }
            if (screenPressDistance > CoreRadius)
            {
                //拉动时长超过核心区域
                return true;
            }
            return false;
        }
        public virtual bool IsEnable
        {
            get { return mIsEnable; }
            set
            {
                mIsEnable = value;
            }
        }
        public virtual void OnPointerDown(PointerEventData eventData){}
        public virtual void OnPointerUp() { }

        public virtual bool OnDrag(PointerEventData eventData, out Vector2 axis, out float strength)
        {
            axis = Vector2.zero;
            strength = 0.0f;
            return false;
        }
    }
}
