/*
 * Drives the effect components through a small scene helper and real sleeps. EffectPlay sits on a
 * character, reads clip names from its Animator's controller and maps each name to an effect node.
 * Play crossfades the Animator to that name, and the next Update starts the node's EffectBind,
 * whose particle systems and Animations start after its delay and which ends after its duration.
 * EffectBind also places itself at a target or at a named bone and tints particles and trails, and
 * FiniteTime is tested as a pausable countdown. Timing checks use wide margins because they rely
 * on wall-clock sleeps.
 */
using System.Threading;
using CyneTra;
using UnityEngine;
using UT_Utility;
using Xunit;

public class EffectTests
{
    [Fact]
    public void EffectPlayCrossfadesToTheNameAndPlaysItsBoundEffect()
    {
        using (var scene = new Scene())
        {
            var hero = scene.Add("Hero", null);
            var clips = new[] { new AnimationClip { name = "Attack" }, new AnimationClip { name = "Idle" } };
            scene.Add("Model", hero.transform, typeof(Animator)).GetComponent<Animator>().runtimeAnimatorController =
                new RuntimeAnimatorController { animationClips = clips };
            var node = scene.Add("AttackFx", hero.transform);
            var sparks = scene.Add("Sparks", node.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var swing = scene.Add("Swing", node.transform, typeof(Animation)).GetComponent<Animation>();
            var bind = node.AddComponent<EffectBind>();
            bind.duration = 0.2f;
            var play = hero.AddComponent<EffectPlay>();
            // Clip names become keys in the controller's clip order.
            Assert.Equal(new[] { "Attack", "Idle" }, play.animationClips.Keys);

            // Binding a name to a transform tells Play which effect node to start for that
            // animation.
            play["Attack"] = node.transform;
            play.Play("Attack");
            // Play by itself only crossfades; the bound effect starts on the following Update.
            hero.SendMessage("Update");
            Assert.Equal("Attack", play.animator.crossFadedState);
            Assert.True(sparks.isPlaying && swing.isPlaying);

            // Ends by itself; the engine then stops the finished particles and animation.
            Thread.Sleep(500);
            // After 500 ms the 0.2 s duration has passed, so this Update leaves the bind ended.
            hero.SendMessage("Update");
            Assert.True(bind.isEnd);
            sparks.Stop();
            swing.Stop();
            // Playing again restarts the bind's timer at once and clears isEnd before any Update.
            play.Play("Attack");
            Assert.False(bind.isEnd);
            hero.SendMessage("Update");
            Assert.True(sparks.isPlaying && swing.isPlaying);

            // Stop by name stops both the particle system and the Animation of the bound node.
            play.Stop("Attack");
            Assert.False(sparks.isPlaying || swing.isPlaying);
        }
    }

    [Fact]
    public void EffectBindPlaysAfterItsDelayAndEndsOnlyAfterItsDuration()
    {
        using (var scene = new Scene())
        {
            var fx = scene.Add("Fx", null);
            var sparks = scene.Add("Sparks", fx.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            var swing = scene.Add("Swing", fx.transform, typeof(Animation)).GetComponent<Animation>();
            var bind = fx.AddComponent<EffectBind>();
            bind.delay = 0.1f;
            bind.duration = 0.5f;
            // With a 0.1 s delay, a Refesh right after Play starts nothing, while one after 300 ms
            // starts both.
            bind.Play(null);
            bind.Refesh();
            Assert.False(sparks.isPlaying || swing.isPlaying);

            Thread.Sleep(300);
            bind.Refesh();
            Assert.True(sparks.isPlaying && swing.isPlaying);
            Assert.False(bind.isEnd);

            Thread.Sleep(1000);
            // The bind ends only once its 0.5 s duration runs out, which the extra 1000 ms sleep
            // covers.
            Assert.True(bind.isEnd);
        }
    }

    [Fact]
    public void EffectBindFollowsItsTargetOrFindsTheBoneIgnoringCase()
    {
        using (var scene = new Scene())
        {
            var target = scene.Add("Target", null);
            target.transform.position = new Vector3(1, 2, 3);
            target.transform.eulerAngles = new Vector3(0, 90, 0);
            var spine = scene.Add("Spine", scene.Add("Hips", target.transform).transform);

            var follow = scene.Add("Follow", null, typeof(EffectBind)).GetComponent<EffectBind>();
            follow.positionOffset = new Vector3(0, 1, 0);
            follow.rotateOffset = new Vector3(0, 0, 45);
            // Position is the target's plus the offset, (1, 2, 3) + (0, 1, 0); rotation adds the
            // offset angles to the target's (0, 90, 0).
            follow.Play(target.transform);
            Assert.Equal(new Vector3(1, 3, 3), follow.transform.position);
            Assert.Equal(new Vector3(0, 90, 45), follow.transform.eulerAngles);

            var onBone = scene.Add("OnBone", null, typeof(EffectBind)).GetComponent<EffectBind>();
            // In bone mode the bone is searched for by name below the target, through nested
            // children (Hips, then Spine), ignoring case.
            onBone.bindType = BindType.bone;
            onBone.boneName = "sPINE";
            onBone.Play(target.transform);
            Assert.Same(spine.transform, onBone.bone);
        }
    }

    [Fact]
    public void EffectBindSetColorTintsParticleMaterialCopiesAndTrails()
    {
        using (var scene = new Scene())
        {
            var fx = scene.Add("Fx", null);
            var sparks = scene.Add("Sparks", fx.transform, typeof(ParticleSystem), typeof(Renderer));
            var shared = new Material { color = Color.white };
            var renderer = sparks.GetComponent<Renderer>();
            renderer.sharedMaterial = shared;
            var trail = scene.Add("Trail", fx.transform, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
            // SetColor tints the renderer's own material instance, so the shared white material
            // stays unchanged; it also sets the particle start colour and both trail colours.
            fx.AddComponent<EffectBind>().SetColor(Color.red);

            Assert.NotSame(shared, renderer.material);
            Assert.Equal(Color.red, renderer.material.color);
            Assert.Equal(Color.white, shared.color);
            Assert.Equal(Color.red, sparks.GetComponent<ParticleSystem>().main.startColor);
            Assert.Equal(Color.red, trail.startColor);
            Assert.Equal(Color.red, trail.endColor);
        }
    }

    [Fact]
    public void FiniteTimeKeepsElapsedTimeWhilePausedAndNegativeLimitNeverEnds()
    {
        var timer = new FiniteTime();
        // A 0.5 s countdown paused after about 50 ms keeps its remaining time frozen, so 600 ms
        // spent paused does not end it.
        timer.Start(0.5f);
        Thread.Sleep(50);
        timer.Pause();
        float rest = timer.restTime;
        Assert.InRange(rest, 0.01f, 0.45f);
        Thread.Sleep(600);
        Assert.False(timer.isEnd);
        Assert.Equal(rest, timer.restTime);
        // Resume continues from the frozen rest, and another 800 ms passes that rest and ends it.
        timer.Resume();
        Assert.InRange(timer.restTime, rest - 0.1f, rest);
        Thread.Sleep(800);
        Assert.True(timer.isEnd);

        var endless = new FiniteTime();
        // A negative limit never ends on its own; the second argument starts the elapsed time at 2
        // s, pausing and resuming keep it, and only Stop ends it.
        endless.Start(-1, 2);
        Assert.InRange(endless.passTime, 2, 3);
        endless.Pause();
        endless.Resume();
        Assert.InRange(endless.passTime, 2, 3);
        Assert.False(endless.isEnd);
        endless.Stop();
        Assert.True(endless.isEnd);
    }
}
