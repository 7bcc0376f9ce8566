// The start: plays the engine's part for a small scene built in code, as a Unity scene would hold
// it. It adds the components (Awake, OnEnable), sends the engine's messages and one pointer press,
// drag and release, and prints what the scripts did. It adds no game logic of its own.
using System;
using System.Collections.Generic;
using System.Threading;
using Assets.Plugins.MobaEditor.Scripts.Controller;
using Assets.Plugins.MobaEditor.Scripts.Waypoints;
using Assets.Target.Common.Controllers.UI;
using UnityEngine;
using UnityEngine.EventSystems;

static class Program
{
    /// <summary>
    /// Every object from Create, in creation order; Send walks it, so each message reaches objects
    /// in the order they were built.
    /// </summary>
    static readonly List<GameObject> Scene = new List<GameObject>();

    /// <summary>
    /// The position set after parenting is a world position; adding the object to Scene is what
    /// lets Send reach it.
    /// </summary>
    static GameObject Create(string name, Transform parent, Vector3 position, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.parent = parent;
        go.transform.position = position;
        Scene.Add(go);
        return go;
    }

    static void Send(string message)
    {
        foreach (var go in Scene)
            go.SendMessage(message);
    }

    static void Main()
    {
        Create("Main Camera", null, new Vector3(0, 10, -10), typeof(Camera)).tag = "MainCamera";

        // An actor with a body renderer.
        var actorObject = Create("Actor", null, Vector3.zero, typeof(Animator));
        // Made before ActorController is added, since adding a component runs its Awake and
        // OnEnable at once, and anything they look for under the actor has to exist by then.
        Create("body", actorObject.transform, Vector3.zero, typeof(MeshRenderer));
        var actor = actorObject.AddComponent<ActorController>();
        actor.OnDeathBeginEvent += type => Console.WriteLine("animation event: OnDeathBegin " + type);

        // Three waypoints under "intersetions", whose parent holds the display settings.
        var map = Create("Map", null, Vector3.zero, typeof(WayPointEditConfig));
        var intersections = Create("intersetions", map.transform, Vector3.zero);
        // A–B and B–C are each 5 apart (3 and 4 on X and Z) and A–C is 6, which the printed
        // distances can be checked against.
        var a = Create("A", intersections.transform, new Vector3(0, 0, 0), typeof(WayPointComponent)).GetComponent<WayPointComponent>();
        var b = Create("B", intersections.transform, new Vector3(3, 0, 4), typeof(WayPointComponent)).GetComponent<WayPointComponent>();
        var c = Create("C", intersections.transform, new Vector3(6, 0, 0), typeof(WayPointComponent)).GetComponent<WayPointComponent>();
        map.GetComponent<WayPointEditConfig>().ShowWayPointNodesYellowLine = true;

        // A fixed joystick under a canvas: a ring of radius 100 around the joystick's centre.
        var canvas = Create("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        var stick = Create("Joystick", canvas.transform, new Vector3(200, 200, 0), typeof(RectTransform));
        // Set after AddComponent has run Awake and OnEnable but before Start is sent, so only work
        // done from Start on sees these values.
        var button = stick.AddComponent<AdvancedButton>();
        button.Mode = AdvancedButton.ButtonMode.FixedJoystick;
        button.CoreRadius = 10;
        button.RangeRadius = 100;
        button.ParentRT = (RectTransform)stick.transform;
        // These casts hold because each object was created with a RectTransform.
        button.BgEnableRT = (RectTransform)Create("Bg", stick.transform, stick.transform.position, typeof(RectTransform)).transform;
        button.DragInsideRT = (RectTransform)Create("Inside", stick.transform, stick.transform.position, typeof(RectTransform)).transform;
        button.DragOutsideRT = (RectTransform)Create("Outside", stick.transform, stick.transform.position, typeof(RectTransform)).transform;
        button.OnAxisEvent.AddListener((axis, strength) => Console.WriteLine("joystick axis " + axis + " strength " + strength.ToString("F2")));
        button.OnInnerAxisEvent.AddListener((axis, strength) => Console.WriteLine("joystick inner axis " + axis + " strength " + strength.ToString("F2")));

        Send("Start");

        // a and b are linked both ways; c only gets links from b and from a, made by two other
        // connect methods.
        a.connect(b);
        b.connect(a);
        b.connectShortCut(c);
        a.connectCrossWall(c);
        foreach (var point in new[] { a, b, c })
        {
            // Run before Neighbours2 is read, since each link's distance is the one updateOnSave
            // stores.
            point.updateOnSave();
            foreach (var link in point.Neighbours2)
                Console.WriteLine("waypoint " + point.name + " -> " + link.NeighbourName + " " + link.WayPointNeighbourType + " distance " + link.NeighbourDistance);
        }

        // Starts at the joystick's centre; this same object goes to end drag and release, so they
        // report (200, 200), not the last drag position.
        var pointer = new PointerEventData { position = new Vector2(200, 200) };
        button.OnPointerDown(pointer);
        button.OnBeginDrag(pointer);
        // Fixes the frame time at 0.02 s for the Update and LateUpdate sent after each drag.
        Time.deltaTime = 0.02f;
        // Offsets from the centre: (5, 5) is about 7.1 long, inside the core radius of 10; (30,
        // 40) is 50, half the range of 100; (120, 160) is 200, twice the range.
        foreach (var drag in new[] { new Vector2(205, 205), new Vector2(230, 240), new Vector2(320, 360) })
        {
            button.OnDrag(new PointerEventData { position = drag });
            Send("Update");
            Send("LateUpdate");
        }
        button.OnEndDrag(pointer);
        button.OnPointerUp(pointer);

        actor.PushMoveParameter(-1f, 0.5f);
        actor.Dead(DeadType.Death2);
        actor.Win(0.1f);
        // Lets a UniRx timer started above with a delay under 300 ms fire on its thread-pool
        // thread before the animator is read.
        Thread.Sleep(300);
        actorObject.SendMessage("OnDeathBegin", (int)DeadType.Death2);
        var animator = actorObject.GetComponent<Animator>();
        foreach (var name in new[] { "ForwardVelocity", "StrafeVelocity", "MoveSpeed" })
            Console.WriteLine("animator " + name + " = " + animator.GetFloat(name));
        Console.WriteLine("animator DeadType = " + animator.GetInteger("DeadType") + ", IsDead = " + animator.GetBool("IsDead")
            + ", IsBattleEnd = " + animator.GetBool("IsBattleEnd") + ", IsWin = " + animator.GetBool("IsWin"));

        Send("OnDrawGizmos");
        var lines = GL.drawnVertices;
        Console.WriteLine("lines drawn: " + lines.Count / 2);
        // Vertices come in pairs, one pair per line; the i + 1 test leaves out a last vertex that
        // has no partner.
        for (int i = 0; i + 1 < lines.Count; i += 2)
            Console.WriteLine("line " + lines[i].vertex + " -> " + lines[i + 1].vertex + " " + lines[i].color);
    }
}
