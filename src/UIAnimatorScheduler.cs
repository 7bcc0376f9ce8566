/*
 * Drives an Animator through a small state machine. ChangeState runs OnExitState (every case
 * empty) and then OnEnterState, which either writes a StateCode integer or fires a trigger.
 * Trigger-only states immediately record a resting state in mState. Start disables the component
 * when there is no Animator; otherwise it plays Enter. Clicks become Click, or Disabled_Click when
 * the element is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIAnimatorScheduler : MonoBehaviour, IPointerClickHandler
{
    public enum State
    {
        Normal,
        Click,
        Enter,      //出现
        Exit,       //消失
        Selection,
        Highlight,  //高亮
        Disabled,    //不可交互，变灰
        Disabled_Click
    }

    /// <summary>
    /// Cached in Awake and may be null; OnEnterState and OnExitState check for that, ActiveAnimator
    /// does not.
    /// </summary>
    private Animator mAnimator;
    /// <summary>
    /// Starts as Normal, the first enum value.
    /// </summary>
    private State mState;

    public State CurrentState
    {
        get { return mState; }
    }

    void Awake()
    {
        mAnimator = this.GetComponent<Animator>();
    }

	// Use this for initialization
	void Start () 
    {
        enabled = mAnimator != null;
        if (enabled)
        {
            ChangeState(State.Enter);
        }
	}

    /// <summary>
    /// OnEnterState may overwrite mState, so CurrentState can differ from the requested state:
    /// ChangeState(Enter) leaves it Normal.
    /// </summary>
    public void ChangeState(State state)
    {
        OnExitState(mState);
        mState = state;
        OnEnterState(mState);
    }

    /// <summary>
    /// 开启finite动画
    /// </summary>
    public void ActiveAnimator(bool active)
    {
        mAnimator.enabled = active;
    }

    void OnEnterState(State state)
    {
        if (null == mAnimator)
        {
            return;
        }

        switch (state)
        {
            case State.Normal:
                {
                    // Normal writes its enum value, 0, while Selection, Highlight and Disabled
                    // write 30, 40 and 50.
                    mAnimator.SetInteger("StateCode", (int)state);
                }
                break;
            case State.Click:
                {
                    mAnimator.SetTrigger("Click");
                    // If StateCode is 0, mState reverts to Normal; otherwise it stays Click, for
                    // example after a Highlight where StateCode remains 40.
                    var stateCode = mAnimator.GetInteger("StateCode");
                    if (0 == stateCode)
                    {
                        mState = State.Normal;
                    }
                }
                break;
            case State.Enter:
                {
                    mAnimator.SetTrigger("Enter");
                    // Enter and Exit fire their triggers and record Normal without changing
                    // StateCode.
                    mState = State.Normal;

                }
                break;
            case State.Exit:
                {
                    mAnimator.SetTrigger("Exit");
                    mState = State.Normal;
                }
                break;
            case State.Selection:
                {
                    mAnimator.SetInteger("StateCode", 30);
                }
                break;
            case State.Highlight:
                {
                    mAnimator.SetInteger("StateCode", 40);
                }
                break;
            case State.Disabled:
                {
                    mAnimator.SetInteger("StateCode", 50);
                }
                break;
            case State.Disabled_Click:
                {
                    // Only fires the trigger; StateCode keeps its previous value and the element
                    // stays Disabled.
                    mAnimator.SetTrigger("Disabled_Click");
                    mState = State.Disabled;
                }
                break;
            default:
                break;
        }
    }

    void OnExitState(State state)
    {

        if (null == mAnimator)
        {
                return;
        }

        switch (state)
        {
            case State.Normal:
                break;
            case State.Click:
                break;
            case State.Enter:
                break;
            case State.Exit:
                break;
            case State.Selection:
               break;
            case State.Highlight:
                break;
            case State.Disabled:
                break;
            default:
                break;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicking while Disabled goes to Disabled_Click, which returns to Disabled; a click in
        // any other state, Click included, goes to Click.
        ChangeState(mState == State.Disabled ? State.Disabled_Click : State.Click);
    }
}
