/*
 * Turns an invisible UI graphic into a pointer-driven control that acts as a plain button or as
 * one of three joystick styles. Start builds a mode controller from Mode and hands it the visuals
 * and radii set in the inspector. Each pointer callback passes through checkLimit before it raises
 * its UnityEvent and forwards to that controller. Hold timing and drag axes are sampled in Update,
 * so OnPointerDown and OnDrag only record state, and the per-frame code raises OnPressEvent and
 * the axis events. The IsEnable property keeps the controller's enable state and the CanvasGroup
 * flags in step.
 */
using UnityEngine;
using Assets.Target.Common.Controllers.UI.AdvancedButtonMode;

using UnityEngine.UI;

using UnityEngine.EventSystems;
using UnityEngine.Events;


using UnityEngine.Serialization;


namespace Assets.Target.Common.Controllers.UI
{
    /// <summary>
    /// RequireComponent guarantees the CanvasGroup that Start fetches and that the IsEnable setter
    /// toggles.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class AdvancedButton : MaskableGraphic,IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum ButtonMode
        {
            Button,
            FixedJoystick,
            FollowJoystick,
            FollowFixedPointJoystick
        }
        /// <summary>
        /// Read only in Start; changing it afterwards does not rebuild the existing controller.
        /// </summary>
        public ButtonMode Mode;

        public AdvancedButton()
        {
            // With legacy generation off, Unity calls the VertexHelper overload of OnPopulateMesh
            // below.
            useLegacyMeshGeneration = false;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            // Emitting no vertices leaves the graphic invisible while its rect can still catch
            // raycasts, so the child RectTransforms supply all the visuals.
            toFill.Clear();
        }
        CanvasGroup mCanvasGroup;

        /// <summary>
        /// Null until Start runs, which is why the IsEnable getter reports false and every pointer
        /// callback is ignored before then.
        /// </summary>
        private ModeBase mModeController;


        /// <summary>
        /// Setting forwards to the controller, whose setter updates its visuals, and switches
        /// interactable and blocksRaycasts together, so a disabled button stops receiving pointer
        /// events through this group.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                if (mModeController != null)
                    return mModeController.IsEnable;
                return false;

            }
            set
            {
                if (null==mCanvasGroup)
                {
                    // IsEnable can be set before Start has run; calling Start here builds the mode
                    // controller and finds the CanvasGroup. Unity will still call Start again
                    // later, which rebuilds the controller and keeps it disabled.
                    Start();
                }
                if (mModeController != null)
                {
                    mModeController.IsEnable = value;
                }
                mCanvasGroup.interactable = value;
                mCanvasGroup.blocksRaycasts = value;

            }
        }


        /// <summary>
        /// Hold state for onPressUpdate: set by an accepted press, and cleared by release, by
        /// ResetButton, or after the first press event when PressOnce is true.
        /// </summary>
        private bool mIsPress;
        private float mPressTimer;

        /// <summary>
        /// True between an accepted OnBeginDrag and OnEndDrag or ResetButton; gates the per-frame
        /// axis events.
        /// </summary>
        private bool mAxisEventOnOff;

        /// <summary>
        /// Latest drag event, reused every frame by onAxisEventUpdate, so axis events keep firing
        /// while the finger rests still.
        /// </summary>
        private PointerEventData mOnDragEventData;


        /// <summary>
        /// These inspector values are copied into the controller only in Start; editing them later
        /// does not reach it.
        /// </summary>
        public float CoreRadius;
        public float RangeRadius;
        public RectTransform ParentRT;

        public Vector2 OrginalUiPosition;

        public RectTransform BgEnableRT;
        public RectTransform BgDisableRT;

        public RectTransform BgHaloRT;

        public RectTransform BgPointRT;
        public RectTransform DragInsideRT;
        public RectTransform DragOutsideRT;


        #region
        [FormerlySerializedAs("OnClickEvent")]
        [SerializeField]
        private AdvancedButtonEvent<PointerEventData> mOnClickEvent= new AdvancedButtonEvent<PointerEventData>();
        [FormerlySerializedAs("OnPointerDownEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPointerDownEvent = new AdvancedButtonEvent();
        [FormerlySerializedAs("OnPointerUpEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPointerUpEvent = new AdvancedButtonEvent();
        public AdvancedButtonEvent<PointerEventData> OnClickEvent
        {
            get
            {
                return mOnClickEvent;
            }
            set
            {
                mOnClickEvent = value;
            }
        }

        public AdvancedButtonEvent OnPointerDownEvent
        {
            get
            {
                return mOnPointerDownEvent;
            }

            set
            {
                mOnPointerDownEvent = value;
            }
        }

        public AdvancedButtonEvent OnPointerUpEvent
        {
            get
            {
                return mOnPointerUpEvent;
            }

            set
            {
                mOnPointerUpEvent = value;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Seconds the pointer must stay down before OnPressEvent fires; with PressOnce false it
        /// fires again after each further interval.
        /// </summary>
        public float PressInterval = 0.2f;
        public bool PressOnce = true;
        [FormerlySerializedAs("OnPressEvent")]
        [SerializeField]
        private AdvancedButtonEvent mOnPressEvent = new AdvancedButtonEvent();
        public AdvancedButtonEvent OnPressEvent
        {
            get
            {
                return mOnPressEvent;
            }

            set
            {
                mOnPressEvent = value;
            }
        }
        #endregion

        #region
        [FormerlySerializedAs("OnBeginDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnBeginDragEvent = new AdvancedButtonEvent<Vector2>();
        [FormerlySerializedAs("OnEndDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnEndDragEvent = new AdvancedButtonEvent<Vector2>();
        [FormerlySerializedAs("OnDragEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2> mOnDragEvent = new AdvancedButtonEvent<Vector2>();

        public AdvancedButtonEvent<Vector2> OnBeginDragEvent
        {
            get
            {
                return mOnBeginDragEvent;
            }

            set
            {
                mOnBeginDragEvent = value;
            }
        }
        public AdvancedButtonEvent<Vector2> OnEndDragEvent
        {
            get
            {
                return mOnEndDragEvent;
            }

            set
            {
                mOnEndDragEvent = value;
            }
        }
        public AdvancedButtonEvent<Vector2> OnDragEvent
        {
            get
            {
                return mOnDragEvent;
            }

            set
            {
                mOnDragEvent = value;
            }
        }

        #endregion

        #region 
        [FormerlySerializedAs("OnAxisEvent")]
        [SerializeField]
        private AdvancedButtonEvent<Vector2,float> mOnAxisEvent = new AdvancedButtonEvent<Vector2,float>();
        /// <summary>
        /// Without SerializeField this event is not saved with the object, so listeners can be
        /// added only from code.
        /// </summary>
        private AdvancedButtonEvent<Vector2,float> mOnInnerAxisEvent = new AdvancedButtonEvent<Vector2,float>();
        public AdvancedButtonEvent<Vector2,float> OnAxisEvent
        {
            get
            {
                return mOnAxisEvent;
            }

            set
            {
                mOnAxisEvent = value;
            }
        }

        public AdvancedButtonEvent<Vector2, float> OnInnerAxisEvent
        {
            get
            {
                return mOnInnerAxisEvent;
            }

            set
            {
                mOnInnerAxisEvent = value;
            }
        }

        public bool IsDragging
        {
            get
            {
                return mAxisEventOnOff;
            }
        }
        #endregion
        protected override void Start()
        {
            base.Start();
            // Captured before the controller is replaced, so a false value set through IsEnable
            // before Unity's own Start call survives the rebuild, even though Reset re-enables the
            // new controller.
            bool isEnable = mModeController == null || mModeController.IsEnable;
            mCanvasGroup = GetComponent<CanvasGroup>();
            // Each mode gets only the visuals it uses and hides the ones it ignores; a missing
            // visual is reported by the mode's own Reset.
            switch (Mode)
            {
                case ButtonMode.Button:
                    AdvancedButtonMode.Button b = new AdvancedButtonMode.Button();
                    b.BgEnableRT = BgEnableRT;
                    b.BgDisableRT = BgDisableRT;
                    b.BgHaloRT = BgHaloRT;
                    mModeController = b;
                    if (DragInsideRT != null)
                        DragInsideRT.gameObject.SetActive(false);
                    if (DragOutsideRT != null)
                        DragOutsideRT.gameObject.SetActive(false);
                    break;
                case ButtonMode.FixedJoystick:
                    FixedJoystick fj = new FixedJoystick();
                    fj.BgEnableRT = BgEnableRT;
                    fj.DragInsideRT = DragInsideRT;
                    fj.DragOutsideRT = DragOutsideRT;
                    mModeController = fj;
                    if (BgDisableRT != null)
                        BgDisableRT.gameObject.SetActive(false);
                    if (BgHaloRT != null)
                        BgHaloRT.gameObject.SetActive(false);
                    break;
                case ButtonMode.FollowJoystick:
                    FollowJoystick followj = new FollowJoystick();
                    followj.OrginalUiPosition = OrginalUiPosition;
                    followj.BgEnableRT = BgEnableRT;
                    followj.BgPointRT = BgPointRT;
                    followj.DragInsideRT = DragInsideRT;
                    followj.DragOutsideRT = DragOutsideRT;
                    mModeController = followj;
                    if (BgHaloRT != null)
                        BgHaloRT.gameObject.SetActive(false);
                    break;
                case ButtonMode.FollowFixedPointJoystick:
                    FollowFixedPointJoystick followfpj = new FollowFixedPointJoystick();
                    followfpj.OrginalUiPosition = OrginalUiPosition;
                    followfpj.BgEnableRT = BgEnableRT;
                    followfpj.BgPointRT = BgPointRT;
                    followfpj.DragInsideRT = DragInsideRT;
                    followfpj.DragOutsideRT = DragOutsideRT;
                    mModeController = followfpj;
                    if (BgHaloRT != null)
                        BgHaloRT.gameObject.SetActive(false);
                    break;
            }
            // Shared settings are assigned before Reset, so the controller is fully configured
            // when it applies its initial state.
            mModeController.CoreRadius = this.CoreRadius;
            mModeController.RangeRadius = this.RangeRadius;
            mModeController.ParentRT = this.ParentRT;
            mModeController.Canvas = this.canvas;
            mModeController.Reset();
            if (!isEnable)
                mModeController.IsEnable = false;
        }

        private void Update()
        {
            // Hold timing and axis sampling are independent, so a held drag can raise both
            // OnPressEvent and axis events.
            onPressUpdate();

            onAxisEventUpdate();
        }

        /// <summary>
        /// Rejects the event when the component is inactive, the button is not the left one, or the
        /// controller is disabled or not yet created. Passing it therefore guarantees
        /// mModeController is not null.
        /// </summary>
        private bool checkLimit(PointerEventData eventData)
        {
            if (!this.IsActive())
                return false;
            if (eventData.button != PointerEventData.InputButton.Left)
                return false;
            if (!IsEnable)
                return false;
            return true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {

            if (!checkLimit(eventData))
                return;
            UISystemProfilerApi.AddMarker("AdvancedButton.onClick", this);
            OnClickEvent.Invoke(eventData);


        }

        /// <summary>
        /// Listeners see the down event before the controller moves its visuals; zeroing the timer
        /// restarts the hold countdown for each new press.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!checkLimit(eventData))
                return;
            OnPointerDownEvent.Invoke();
            mIsPress = true;
            mPressTimer = 0;
            mModeController.OnPointerDown(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!checkLimit(eventData))
                return;
            OnPointerUpEvent.Invoke();
            // Clearing the flag cancels a hold that has not yet reached PressInterval.
            mIsPress = false;
            mModeController.OnPointerUp();
        }

        /// <summary>
        /// With PressInterval 0.2 and 0.06-second frames, the timer reads 0.06, 0.12, 0.18, then
        /// 0.24 and fires on the fourth frame. It then restarts from 0, so with PressOnce false it
        /// repeats every four frames until release.
        /// </summary>
        void onPressUpdate()
        {
            if (!mIsPress)
                return;
            mPressTimer += Time.deltaTime;
            if (mPressTimer >= PressInterval)
            {
                mPressTimer = 0;
                OnPressEvent.Invoke();
                if (PressOnce)
                {
                    mIsPress = false;
                }
            }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!checkLimit(eventData))
                return;
            OnBeginDragEvent.Invoke(eventData.position);
            mAxisEventOnOff = true;
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!checkLimit(eventData))
                return;
            OnEndDragEvent.Invoke(eventData.position);
            mAxisEventOnOff = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!checkLimit(eventData))
                return;
            OnDragEvent.Invoke(eventData.position);
            mOnDragEventData = eventData;
        }

        /// <summary>
        /// The controller places its visuals for the stored drag position; a true result raises
        /// OnAxisEvent and false raises OnInnerAxisEvent, both with the same axis and strength.
        /// </summary>
        private void onAxisEventUpdate()
        {
            if (!mAxisEventOnOff)
                return;
            if (mOnDragEventData == null)
                return;
            Vector2 axis;
            float strength;
            if (mModeController.OnDrag(mOnDragEventData,out axis,out strength))
            {
                OnAxisEvent.Invoke(axis,strength);
            }
            else
            {
                OnInnerAxisEvent.Invoke(axis,strength);
            }
        }

        /// <summary>
        /// Forces the released state from code. OnPointerUpEvent fires even when no press is
        /// active, and an active drag is ended with Vector2.zero as its position because there is
        /// no pointer data to report.
        /// </summary>
        public void ResetButton()
        {
            OnPointerUpEvent.Invoke();
            mIsPress = false;
            if (mModeController != null)
            {
                mModeController.OnPointerUp();
            }
            if (mAxisEventOnOff)
            {
                OnEndDragEvent.Invoke(Vector2.zero);
                mAxisEventOnOff = false;
            }

        }



    }


    public class AdvancedButtonEvent : UnityEvent
    {
        
    }


    public class AdvancedButtonEvent<T0> : UnityEvent<T0>
    {
        
    }

    public class AdvancedButtonEvent<T0,T1> : UnityEvent<T0,T1>
    {
        
    }
}
