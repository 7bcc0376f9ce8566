using System.Reflection;
using System.Threading;
using Assets.Plugins.MobaEditor.Scripts.Controller;
using UnityEngine;
using Xunit;

public class ActorTests
{
    [Fact]
    public void ActorDrivesAnimatorAndSetsWinAndLoseAfterDelay()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Actor", null, typeof(Animator), typeof(ActorController));
            var actor = go.GetComponent<ActorController>();
            var animator = go.GetComponent<Animator>();
            // Forward -1 and strafe 0.5 are expected back as ForwardVelocity -1, StrafeVelocity
            // -0.5 (sign flipped) and MoveSpeed 1.
            actor.PushMoveParameter(-1f, 0.5f);
            actor.Dead(DeadType.Death2);
            actor.Build(BuildType.Build3);
            actor.WeaponFire(WeaponType.Weapon4);
            actor.Damage(DamageType.Damage1);
            actor.ShowIdle();
            // Win and Lose are expected to set IsShowIdle and IsBattleEnd at once, but IsWin and
            // IsLose only after their 0.3 s delay.
            actor.Win(0.3f);
            actor.Lose(0.3f);
            Assert.Equal(-1f, animator.GetFloat("ForwardVelocity"));
            Assert.Equal(-0.5f, animator.GetFloat("StrafeVelocity"));
            Assert.Equal(1f, animator.GetFloat("MoveSpeed"));
            Assert.True(animator.GetBool("IsDead") && animator.GetBool("IsBuild") && animator.GetBool("WeaponFire") && animator.GetBool("IsDamage"));
            Assert.Equal(new[] { 2, 3, 4, 1 }, new[] { animator.GetInteger("DeadType"), animator.GetInteger("BuildType"), animator.GetInteger("WeaponType"), animator.GetInteger("DamageType") });
            Assert.True(animator.GetBool("IsShowIdle") && animator.GetBool("IsBattleEnd"));
            Assert.False(animator.GetBool("IsWin") || animator.GetBool("IsLose"));
            // 1.5 s is well past the 0.3 s delays.
            Thread.Sleep(1500);
            Assert.True(animator.GetBool("IsWin") && animator.GetBool("IsLose"));
        }
    }

    [Fact]
    public void ResetCancelsPendingTimersAndInactiveActorIgnoresCalls()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Actor", null, typeof(Animator), typeof(ActorController));
            var actor = go.GetComponent<ActorController>();
            var animator = go.GetComponent<Animator>();
            actor.PushMoveParameter(1f, 1f);
            actor.Win(0.2f);
            // Reset zeroes the movement, clears IsBattleEnd and must also stop the pending 0.2 s
            // Win from landing later.
            actor.Reset();
            Assert.Equal(0f, animator.GetFloat("ForwardVelocity"));
            Assert.False(animator.GetBool("IsBattleEnd"));
            actor.Lose(0.2f);
            // The Lose still pending here and every call made while the object is inactive must
            // leave no flag by the end of the wait.
            go.SetActive(false);
            actor.Reset();
            actor.Dead(DeadType.Death1);
            actor.Win();
            Thread.Sleep(1000);
            Assert.False(animator.GetBool("IsWin") || animator.GetBool("IsLose") || animator.GetBool("IsDead"));
        }
    }

    [Fact]
    public void DestroyingTheActorCancelsItsPendingWin()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Actor", null, typeof(Animator), typeof(ActorController));
            var animator = go.GetComponent<Animator>();
            go.GetComponent<ActorController>().Win(0.2f);
            // The Animator reference stays readable after the object is destroyed, which is how
            // the test sees that the 0.2 s Win never fired.
            Object.DestroyImmediate(go);
            Thread.Sleep(1000);
            Assert.False(animator.GetBool("IsWin"));
        }
    }

    [Fact]
    public void FatnessIsWrittenToMaterialCopiesOfBodyAndWeapon()
    {
        using (var scene = new Scene())
        {
            var shared = new Material();
            var go = scene.Add("Actor", null);
            var body = scene.Add("body", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            // The weapon is a separate root, so its renderers are reached only through the object
            // passed to the SwitchModelState calls.
            var weapon = scene.Add("weapon", null);
            var gun = scene.Add("gun", weapon.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            body.sharedMaterial = shared;
            gun.sharedMaterial = shared;
            go.AddComponent<Animator>();
            var actor = go.AddComponent<ActorController>();
            // If the field names stop matching the controller's, GetField returns null and
            // SetValue throws.
            typeof(ActorController).GetField("m_GameFatFactor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(actor, 0.3f);
            typeof(ActorController).GetField("m_UIFatFactor", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(actor, 0.7f);
            actor.SwitchModelState_Game(weapon);
            // A missing property reads as 0 in the stub Material, so 0.3 proves the value was
            // written.
            Assert.Equal(0.3f, body.material.GetFloat("_Obesity"));
            Assert.Equal(0.3f, gun.material.GetFloat("_Obesity"));
            actor.SwitchModelState_UI(weapon);
            Assert.Equal(0.7f, body.material.GetFloat("_Obesity"));
            Assert.Equal(0.7f, gun.material.GetFloat("_Obesity"));
            // The stub Renderer copies its materials on the first read, so each renderer holds its
            // own copy and the shared source never gains _Obesity.
            Assert.NotSame(body.material, gun.material);
            Assert.False(shared.HasProperty("_Obesity"));
        }
    }

    [Fact]
    public void AnimationEventsAreRaisedAsEvents()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Actor", null, typeof(Animator), typeof(ActorController));
            var actor = go.GetComponent<ActorController>();
            var raised = "";
            actor.OnDeathBeginEvent += type => raised += type + ";";
            actor.OnWeaponEndEvent += type => raised += type + ";";
            actor.OnWinEndEvent += () => raised += "win;";
            // The ints 2 and 5 come back as enum names through concatenation; OnLoseEnd adds
            // nothing because no handler was attached for it.
            go.SendMessage("OnDeathBegin", 2);
            go.SendMessage("OnWeaponEnd", 5);
            go.SendMessage("OnWinEnd");
            go.SendMessage("OnLoseEnd");
            Assert.Equal("Death2;Weapon5;win;", raised);
        }
    }

    [Fact]
    public void ClipLengthAndChildAreFoundByName()
    {
        using (var scene = new Scene())
        {
            var go = scene.Add("Root", null, typeof(Animator));
            var animator = go.GetComponent<Animator>();
            animator.runtimeAnimatorController = new RuntimeAnimatorController
            {
                animationClips = new[] { new AnimationClip { name = "idle", length = 1.5f }, new AnimationClip { name = "run", length = 0.8f } }
            };
            var arm = scene.Add("arm", go.transform);
            var hand = scene.Add("hand", arm.transform);
            Assert.Equal(0.8f, animator.GetClipLength("run"));
            Assert.Equal(-1f, animator.GetClipLength("jump"));
            // hand sits two levels down, so GetChildByName searches below the direct children,
            // unlike the stub Transform.Find, which matches one name per level.
            Assert.Same(hand.transform, go.transform.GetChildByName("hand"));
            Assert.Null(go.transform.GetChildByName("leg"));
        }
    }
}
