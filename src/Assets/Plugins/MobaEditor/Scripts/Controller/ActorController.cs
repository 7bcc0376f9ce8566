/*
 * Drives a character's Animator from game calls and relays its animation callbacks back out as C#
 * events. Public actions write int or float parameters and fire triggers through cached hashes,
 * and each does nothing unless the GameObject is active and the Animator is active and enabled.
 * Win and Lose set their bool after a UniRx timer whose subscription lives in a shared
 * CompositeDisposable that Reset clears, and Reset also runs on destroy. The private On methods
 * cast an int to the matching enum and raise the matching event, while the SwitchModelState
 * methods write a fat factor into every material's _Obesity value.
 */
using UniRx;
using UnityEngine;

namespace Assets.Plugins.MobaEditor.Scripts.Controller
{
    /// <summary>
    /// 死亡类型
    /// </summary>
    public enum DeadType
    {
        /// <summary>
        /// Dead writes each member's int into the DeadType parameter, so None is 0, Death1 is 1 and
        /// Death2 is 2; transitions in the controller depend on these numbers.
        /// </summary>
        None,
        Death1,
        Death2,
    }

    /// <summary>
    /// 建造类型
    /// </summary>
    public enum BuildType
    {
        /// <summary>
        /// Build writes these as ints to BuildType; Reset sets that parameter back to 0, which is
        /// None.
        /// </summary>
        None,
        Build1,
        Build2,
        Build3,
    }

    /// <summary>
    /// 武器类型
    /// </summary>
    public enum WeaponType
    {
        /// <summary>
        /// WeaponFire writes these as ints to WeaponType, so Weapon1 through Weapon5 are 1 through
        /// 5 and Reset's 0 means None.
        /// </summary>
        None,
        Weapon1,
        Weapon2,
        Weapon3,
        Weapon4,
        Weapon5,
    }

    /// <summary>
    /// 伤害类型
    /// </summary>
    public enum DamageType
    {
        /// <summary>
        /// Damage writes these as ints to DamageType; reordering members changes the numbers the
        /// Animator receives.
        /// </summary>
        None,
        Damage1,
        Damage2,
    }

    public class ActorController : MonoBehaviour
    {
        /// <summary>
        /// Written into the MoveSpeed parameter on Reset and on every PushMoveParameter call.
        /// </summary>
        [SerializeField] private float m_MoveSpeed = 1.0f;

        /// <summary>
        /// Written into each material's _Obesity value by SwitchModelState_Game.
        /// </summary>
        [SerializeField] private float m_GameFatFactor;

        /// <summary>
        /// Written into each material's _Obesity value by SwitchModelState_UI.
        /// </summary>
        [SerializeField] private float m_UIFatFactor;

        #region 属性

        /// <summary>
        /// Hashes are computed once per type; each name must match a parameter in the Animator
        /// controller exactly, or the Animator has no parameter to change.
        /// </summary>
        private static readonly int hForwardVelocity = Animator.StringToHash("ForwardVelocity");
        private static readonly int hStrafeVelocity = Animator.StringToHash("StrafeVelocity");
        private static readonly int hMoveSpeed = Animator.StringToHash("MoveSpeed");

        private static readonly int hIsDead = Animator.StringToHash("IsDead");
        private static readonly int hDeadType = Animator.StringToHash("DeadType");

        private static readonly int hIsBuild = Animator.StringToHash("IsBuild");
        private static readonly int hBuildType = Animator.StringToHash("BuildType");

        private static readonly int hWeaponFire = Animator.StringToHash("WeaponFire");
        private static readonly int hWeaponType = Animator.StringToHash("WeaponType");

        private static readonly int hIsDamage = Animator.StringToHash("IsDamage");
        private static readonly int hDamageType = Animator.StringToHash("DamageType");

        private static readonly int hIsBattleEnd = Animator.StringToHash("IsBattleEnd");
        private static readonly int hIsWin = Animator.StringToHash("IsWin");
        private static readonly int hIsLose = Animator.StringToHash("IsLose");
        private static readonly int hIsShowIdle = Animator.StringToHash("IsShowIdle");

        private Animator mAnimatorController;
        /// <summary>
        /// Fetches the Animator on this GameObject on first use and caches it; Unity's null
        /// comparison makes a destroyed Animator be fetched again.
        /// </summary>
        private Animator AnimatorController
        {
            get
            {
                if (mAnimatorController == null)
                    mAnimatorController = transform.GetComponent<Animator>();

                return mAnimatorController;
            }
        }
        #endregion

        #region 事件

        public event System.Action OnOntoLeftEvent;
        public event System.Action OnOntoRightEvent;

        public event System.Action<DeadType> OnDeathBeginEvent;
        public event System.Action<DeadType> OnDeathWorkEvent;
        public event System.Action<DeadType> OnDeathEndEvent;

        public event System.Action<BuildType> OnBuildBeginEvent;
        public event System.Action<BuildType> OnBuildWorkEvent;
        public event System.Action<BuildType> OnBuildEndEvent;

        public event System.Action<WeaponType> OnWeaponBeginEvent;
        public event System.Action<WeaponType> OnWeaponWorkEvent;
        public event System.Action<WeaponType> OnWeaponEndEvent;

        public event System.Action<DamageType> OnDamageBeginEvent;
        public event System.Action<DamageType> OnDamageWorkEvent;
        public event System.Action<DamageType> OnDamageEndEvent;

        public event System.Action OnWinBeginEvent;
        public event System.Action OnWinWorkEvent;
        public event System.Action OnWinEndEvent;
        public event System.Action OnLoseBeginEvent;
        public event System.Action OnLoseWorkEvent;
        public event System.Action OnLoseEndEvent;
        #endregion

        /// <summary>
        /// Filled once in Awake from this object and its active children, so renderers added later
        /// are not reached by the SwitchModelState calls.
        /// </summary>
        public Renderer[] BodyRenderers { get; private set; }

        private void Awake()
        {
            BodyRenderers = transform.GetComponentsInChildren<Renderer>();
        }

        /// <summary>
        /// Running Reset here disposes any pending Win or Lose timer so its callback does not run
        /// after the object is gone.
        /// </summary>
        private void OnDestroy()
        {
            Reset();
        }

        /// <summary>
        /// Returns the movement, build, weapon, damage and battle-end parameters to idle values
        /// when the Animator is active and enabled, then clears mDisposables, which disposes
        /// pending Win and Lose timers. Unity's editor also calls a MonoBehaviour method named
        /// Reset when the component is added or reset.
        /// </summary>
        public void Reset()
        {
            if (AnimatorController.isActiveAndEnabled)
            {
                AnimatorController.SetFloat(hForwardVelocity, 0f);
                AnimatorController.SetFloat(hStrafeVelocity, 0f);
                AnimatorController.SetFloat(hMoveSpeed, m_MoveSpeed);

                AnimatorController.SetInteger(hBuildType, 0);
                AnimatorController.ResetTrigger(hIsBuild);

                AnimatorController.SetInteger(hWeaponType, 0);
                AnimatorController.ResetTrigger(hWeaponFire);

                AnimatorController.SetInteger(hDamageType, 0);
                AnimatorController.ResetTrigger(hIsDamage);
                AnimatorController.ResetTrigger(hIsBattleEnd);
                AnimatorController.SetBool(hIsWin, false);
                AnimatorController.SetBool(hIsLose, false);
                AnimatorController.SetBool(hIsShowIdle, false);
            }
            mDisposables.Clear();
        }

        /// <summary>
        /// Gate for every public action: activeSelf checks only this object's own flag, while
        /// isActiveAndEnabled also requires the Animator's object to be active in the hierarchy and
        /// the component to be enabled.
        /// </summary>
        private bool checkLimit
        {
            get
            {
                return gameObject.activeSelf && AnimatorController.isActiveAndEnabled;
            }
        }

        /// <summary>
        /// Renderer.materials gives each renderer its own material instances, so setting _Obesity
        /// here changes only this actor and the passed weapon, not shared material assets. The
        /// weapon's renderers are looked up on each call; a null weapon is skipped.
        /// </summary>
        public void SwitchModelState_Game(GameObject weaponGameObject)
        {
            foreach (var render in BodyRenderers)
            {
                foreach (var mat in render.materials)
                {
                    mat.SetFloat("_Obesity", m_GameFatFactor);
                }
            }

            if (weaponGameObject != null)
            {
                var weaponRenderers = weaponGameObject.GetComponentsInChildren<Renderer>();
                foreach (var render in weaponRenderers)
                {
                    foreach (var mat in render.materials)
                    {
                        mat.SetFloat("_Obesity", m_GameFatFactor);
                    }
                }
            }
        }

        /// <summary>
        /// Same as SwitchModelState_Game but writes m_UIFatFactor.
        /// </summary>
        public void SwitchModelState_UI(GameObject weaponGameObject)
        {
            foreach (var render in BodyRenderers)
            {
                foreach (var mat in render.materials)
                {
                    mat.SetFloat("_Obesity", m_UIFatFactor);
                }
            }

            if (weaponGameObject != null)
            {
                var weaponRenderers = weaponGameObject.GetComponentsInChildren<Renderer>();
                foreach (var render in weaponRenderers)
                {
                    foreach (var mat in render.materials)
                    {
                        mat.SetFloat("_Obesity", m_UIFatFactor);
                    }
                }
            }
        }
        /// <summary>
        /// axisX drives forward and axisY strafe; when forward is negative the strafe sign is
        /// flipped. Example: (0.5, 0.8) sends forward 0.5, strafe 0.8, while (-0.5, 0.8) sends
        /// forward -0.5, strafe -0.8.
        /// </summary>
        public void PushMoveParameter(float axisX, float axisY)
        {
            if (!checkLimit) return;

            var forward = axisX;
            var strafe = axisY;
            if(forward < 0)
            {
                strafe =  axisY * -1;
            }

            AnimatorController.SetFloat(hForwardVelocity, forward);
            AnimatorController.SetFloat(hStrafeVelocity, strafe);
            AnimatorController.SetFloat(hMoveSpeed, m_MoveSpeed);
        }

        /// <summary>
        /// Writes the enum's int into DeadType (Death2 gives 2) and fires IsDead; Build, WeaponFire
        /// and Damage follow the same pattern with their own parameter pair.
        /// </summary>
        public void Dead(DeadType type)
        {
            if (!checkLimit) return;

            AnimatorController.SetInteger(hDeadType, (int)type);
            AnimatorController.SetTrigger(hIsDead);
        }

        public void Build(BuildType type)
        {
            if (!checkLimit) return;

            AnimatorController.SetInteger(hBuildType, (int)type);
            AnimatorController.SetTrigger(hIsBuild);
        }

        public void WeaponFire(WeaponType type)
        {
            if (!checkLimit) return;

            AnimatorController.SetInteger(hWeaponType, (int)type);
            AnimatorController.SetTrigger(hWeaponFire);
        }

        public void Damage(DamageType type)
        {
            if (!checkLimit) return;

            AnimatorController.SetInteger(hDamageType, (int)type);
            AnimatorController.SetTrigger(hIsDamage);
        }

        /// <summary>
        /// IsBattleEnd fires at once and IsWin turns true after delay seconds through a UniRx
        /// timer. Example: Win(1.5f) fires the trigger now and sets IsWin 1.5 seconds later, unless
        /// Reset or OnDestroy clears mDisposables first, which cancels the timer.
        /// </summary>
        public void Win(float delay = 0f)
        {
            if (!checkLimit) return;

            AnimatorController.SetTrigger(hIsBattleEnd);
            Observable.Timer(System.TimeSpan.FromSeconds(delay))
                .Subscribe(_ =>
                {
                    AnimatorController.SetBool(hIsWin, true);
                })
                .AddTo(mDisposables);
        }

        /// <summary>
        /// Mirror of Win for IsLose, with the same cancellation through mDisposables.
        /// </summary>
        public void Lose(float delay = 0f)
        {
            if (!checkLimit) return;

            AnimatorController.SetTrigger(hIsBattleEnd);
            Observable.Timer(System.TimeSpan.FromSeconds(delay))
                .Subscribe(_ =>
                {
                    AnimatorController.SetBool(hIsLose, true);
                })
                .AddTo(mDisposables);
        }

        /// <summary>
        /// Sets IsShowIdle and leaves it set; only Reset clears it.
        /// </summary>
        public void ShowIdle()
        {
            if (!checkLimit) return;

            AnimatorController.SetBool(hIsShowIdle, true);
        }

        /// <summary>
        /// Owns the timer subscriptions added by Win and Lose; Reset clears it, disposing them, and
        /// the same instance keeps collecting later ones.
        /// </summary>
        private CompositeDisposable mDisposables = new CompositeDisposable();

        /// <summary>
        /// Raises OnOntoLeftEvent only when a handler is attached. Unity animation events can call
        /// methods like these by name on the animated object.
        /// </summary>
        void OnOntoLeft()
        {
            if (OnOntoLeftEvent != null)
                OnOntoLeftEvent();
        }

        void OnOntoRight()
        {
            if (OnOntoRightEvent != null)
                OnOntoRightEvent();
        }

        /// <summary>
        /// Casts the int argument straight to DeadType, so 1 arrives as Death1; the other On
        /// methods do the same for their own enum or take no argument.
        /// </summary>
        void OnDeathBegin(int type)
        {
            if (OnDeathBeginEvent != null)
                OnDeathBeginEvent((DeadType)type);
        }

        void OnDeathWork(int type)
        {
            if (OnDeathWorkEvent != null)
                OnDeathWorkEvent((DeadType)type);
        }

        void OnDeathEnd(int type)
        {
            if (OnDeathEndEvent != null)
                OnDeathEndEvent((DeadType)type);
        }

        void OnBuildBegin(int type)
        {
            if (OnBuildBeginEvent != null)
                OnBuildBeginEvent((BuildType)type);
        }

        void OnBuildWork(int type)
        {
            if (OnBuildWorkEvent != null)
                OnBuildWorkEvent((BuildType)type);
        }

        void OnBuildEnd(int type)
        {
            if (OnBuildEndEvent != null)
                OnBuildEndEvent((BuildType)type);
        }

        void OnWeaponBegin(int type)
        {
            if (OnWeaponBeginEvent != null)
                OnWeaponBeginEvent((WeaponType)type);
        }

        void OnWeaponWork(int type)
        {
            if (OnWeaponWorkEvent != null)
                OnWeaponWorkEvent((WeaponType)type);
        }

        void OnWeaponEnd(int type)
        {
            if (OnWeaponEndEvent != null)
                OnWeaponEndEvent((WeaponType)type);
        }

        void OnDamageBegin(int type)
        {
            if (OnDamageBeginEvent != null)
                OnDamageBeginEvent((DamageType)type);
        }

        void OnDamageWork(int type)
        {
            if (OnDamageWorkEvent != null)
                OnDamageWorkEvent((DamageType)type);
        }

        void OnDamageEnd(int type)
        {
            if (OnDamageEndEvent != null)
                OnDamageEndEvent((DamageType)type);
        }

        void OnWinBegin()
        {
            if (OnWinBeginEvent != null)
                OnWinBeginEvent();
        }

        void OnWinWork()
        {
            if (OnWinWorkEvent != null)
                OnWinWorkEvent();
        }

        void OnWinEnd()
        {
            if (OnWinEndEvent != null)
                OnWinEndEvent();
        }

        void OnLoseBegin()
        {
            if (OnLoseBeginEvent != null)
                OnLoseBeginEvent();
        }

        void OnLoseWork()
        {
            if (OnLoseWorkEvent != null)
                OnLoseWorkEvent();
        }

        void OnLoseEnd()
        {
            if (OnLoseEndEvent != null)
                OnLoseEndEvent();
        }

    }
}
