/*
 * Drives AdvancedButton by calling its pointer and drag handlers directly and by sending Start and
 * Update as messages, then compares the listener log with the expected order of events. Every
 * button is built through MakeButton, so pointer positions are measured against a stick centred at
 * (200, 100). Time.deltaTime is set by hand so that hold timing is exact. Axis and inner events
 * carry a direction and a strength, and they are logged with the invariant culture so the expected
 * strings do not depend on the locale.
 */
using System.Collections.Generic;
using Assets.Target.Common.Controllers.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static System.FormattableString;

public class AdvancedButtonTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with an empty log.
    /// </summary>
    private readonly List<string> mLog = new List<string>();

    // The stick's centre is at (200, 100) on the canvas; the radii are 10 (core) and 100 (range).
    private AdvancedButton MakeButton(Scene scene, AdvancedButton.ButtonMode mode, bool enable = true)
    {
        var canvas = scene.Add("Canvas", null, typeof(RectTransform), typeof(Canvas));
        var stick = scene.Add("Stick", canvas.transform, typeof(RectTransform));
        stick.transform.localPosition = new Vector3(200, 100, 0);
        var button = stick.AddComponent<AdvancedButton>();
        button.Mode = mode;
        button.CoreRadius = 10;
        button.RangeRadius = 100;
        button.ParentRT = (RectTransform)stick.transform;
        // Each part is a child at the stick's origin, so its anchored position reads as an offset
        // from the stick's centre.
        RectTransform part(string name)
        {
            var rt = (RectTransform)scene.Add(name, stick.transform, typeof(RectTransform)).transform;
            rt.localPosition = Vector3.zero;
            return rt;
        }
        button.BgEnableRT = part("BgEnable");
        button.BgDisableRT = part("BgDisable");
        button.BgHaloRT = part("BgHalo");
        button.BgPointRT = part("BgPoint");
        button.DragInsideRT = part("DragInside");
        button.DragOutsideRT = part("DragOutside");
        button.OnClickEvent.AddListener(e => mLog.Add("click"));
        button.OnPointerDownEvent.AddListener(() => mLog.Add("down"));
        button.OnPointerUpEvent.AddListener(() => mLog.Add("up"));
        button.OnPressEvent.AddListener(() => mLog.Add("press"));
        button.OnBeginDragEvent.AddListener(p => mLog.Add("begin " + p));
        button.OnDragEvent.AddListener(p => mLog.Add("drag " + p));
        button.OnEndDragEvent.AddListener(p => mLog.Add("end " + p));
        button.OnAxisEvent.AddListener((a, s) => mLog.Add(Invariant($"axis {a} {s}")));
        button.OnInnerAxisEvent.AddListener((a, s) => mLog.Add(Invariant($"inner {a} {s}")));
        // Disabling before Start is what the last checks of the disabled-button test rely on: the
        // state must survive Start.
        if (!enable)
            button.IsEnable = false;
        // Start is sent only after the mode, radii, parts and listeners are in place.
        stick.SendMessage("Start");
        return button;
    }

    private static PointerEventData At(float x, float y)
    {
        return new PointerEventData { position = new Vector2(x, y) };
    }

    [Fact]
    public void FixedJoystickRaisesPointerDragAndAxisEvents()
    {
        using (var scene = new Scene())
        {
            var button = MakeButton(scene, AdvancedButton.ButtonMode.FixedJoystick);
            Time.deltaTime = 0.01f;
            button.OnPointerDown(At(200, 100));
            button.OnBeginDrag(At(200, 100));
            // 50 right of the centre is half the range of 100, giving direction (1, 0), strength
            // 0.5 and the inner knob at (50, 0).
            button.OnDrag(At(250, 100));
            scene.Send("Update");
            Assert.Equal(new Vector2(50, 0), button.DragInsideRT.anchoredPosition);
            // Axis events come from Update rather than from OnDrag: one per Update while dragging,
            // none from the Update after OnEndDrag.
            scene.Send("Update");
            button.OnEndDrag(At(250, 100));
            scene.Send("Update");
            button.OnPointerUp(At(250, 100));
            button.OnPointerClick(At(250, 100));
            Assert.Equal(new[]
            {
                "down", "begin (200.00, 100.00)", "drag (250.00, 100.00)",
                "axis (1.00, 0.00) 0.5", "axis (1.00, 0.00) 0.5",
                "end (250.00, 100.00)", "up", "click",
            }, mLog);
        }
    }

    private AdvancedButton PressAndDrag(Scene scene, AdvancedButton.ButtonMode mode)
    {
        var button = MakeButton(scene, mode);
        // Pressed 20 right of the centre, then dragged to 220 from it, past the range of 100, with
        // one Update afterwards.
        button.OnPointerDown(At(220, 100));
        button.OnBeginDrag(At(220, 100));
        button.OnDrag(At(420, 100));
        button.gameObject.SendMessage("Update");
        return button;
    }

    [Fact]
    public void EachModePlacesItsKnobAndCentreForAFarDrag()
    {
        using (var scene = new Scene())
        {
            var plain = PressAndDrag(scene, AdvancedButton.ButtonMode.Button);
            Assert.True(plain.BgHaloRT.gameObject.activeSelf);
            var fixedStick = PressAndDrag(scene, AdvancedButton.ButtonMode.FixedJoystick);
            // The outer knob is clamped to the range, 100 along the drag, and the inner knob is
            // hidden.
            Assert.Equal(new Vector2(100, 0), fixedStick.DragOutsideRT.anchoredPosition);
            Assert.False(fixedStick.DragInsideRT.gameObject.activeSelf);
            var follow = PressAndDrag(scene, AdvancedButton.ButtonMode.FollowJoystick);
            // The background follows by 220 - 100 = 120, which leaves the pointer on the edge of
            // the range.
            Assert.Equal(new Vector2(120, 0), follow.BgEnableRT.anchoredPosition);
            var fixedPoint = PressAndDrag(scene, AdvancedButton.ButtonMode.FollowFixedPointJoystick);
            // The background stays at the press point, 20 from the centre, and the outer knob sits
            // 100 beyond it at 120.
            Assert.Equal(new Vector2(20, 0), fixedPoint.BgEnableRT.anchoredPosition);
            Assert.Equal(new Vector2(120, 0), fixedPoint.DragOutsideRT.anchoredPosition);
            // Four buttons with one Update each give four full-strength axis events, the plain
            // button included: the strength is capped at 1 although the offset is two ranges or
            // more.
            Assert.Equal(4, mLog.FindAll(e => e == "axis (1.00, 0.00) 1").Count);

            // Releasing undoes each mode's change: halo hidden, inner knob shown, background back
            // at the centre, outer knob hidden.
            foreach (var button in new[] { plain, fixedStick, follow, fixedPoint })
                button.OnPointerUp(At(420, 100));
            Assert.False(plain.BgHaloRT.gameObject.activeSelf);
            Assert.True(fixedStick.DragInsideRT.gameObject.activeSelf);
            Assert.Equal(Vector2.zero, follow.BgEnableRT.anchoredPosition);
            Assert.False(fixedPoint.DragOutsideRT.gameObject.activeSelf);
        }
    }

    [Fact]
    public void DragWithinCoreRadiusIsInnerAndStrengthIsCappedAtOne()
    {
        using (var scene = new Scene())
        {
            var button = MakeButton(scene, AdvancedButton.ButtonMode.FixedJoystick);
            Time.deltaTime = 0;
            button.OnPointerDown(At(200, 100));
            button.OnBeginDrag(At(200, 100));
            // Clearing the log drops the down and begin entries, so only the drags remain to
            // compare.
            mLog.Clear();
            // Offsets 5, 10, 11 and 300 are checked against a core of 10: up to and including 10
            // the event is inner, above it axis, with strength offset / 100 capped at 1 (5 gives
            // 0.05, 300 gives 1).
            foreach (var x in new[] { 205, 210, 211, 500 })
            {
                button.OnDrag(At(x, 100));
                button.gameObject.SendMessage("Update");
            }
            Assert.Equal(new[]
            {
                "drag (205.00, 100.00)", "inner (1.00, 0.00) 0.05",
                "drag (210.00, 100.00)", "inner (1.00, 0.00) 0.1",
                "drag (211.00, 100.00)", "axis (1.00, 0.00) 0.11",
                "drag (500.00, 100.00)", "axis (1.00, 0.00) 1",
            }, mLog);
        }
    }

    [Fact]
    public void DisabledButtonIgnoresPointerEventsUntilReset()
    {
        using (var scene = new Scene())
        {
            var button = MakeButton(scene, AdvancedButton.ButtonMode.Button);
            var group = button.GetComponent<CanvasGroup>();
            button.OnPointerDown(At(200, 100));
            button.OnBeginDrag(At(200, 100));
            mLog.Clear();

            // Disabling in the middle of a drag turns off the CanvasGroup's interaction and
            // raycast blocking and swaps the backgrounds; after that, the handlers below log
            // nothing.
            button.IsEnable = false;
            Assert.False(group.interactable);
            Assert.False(group.blocksRaycasts);
            Assert.True(button.BgDisableRT.gameObject.activeSelf);
            Assert.False(button.BgEnableRT.gameObject.activeSelf);
            button.OnDrag(At(250, 100));
            button.OnEndDrag(At(250, 100));
            button.OnPointerUp(At(250, 100));
            button.OnPointerClick(At(250, 100));
            Assert.Empty(mLog);

            // After ResetButton and one Update, the interrupted press and drag are ended: up, then
            // end with a zero position.
            button.ResetButton();
            button.gameObject.SendMessage("Update");
            Assert.Equal(new[] { "up", "end (0.00, 0.00)" }, mLog);
            Assert.False(button.IsDragging);

            button.IsEnable = true;
            Assert.True(group.interactable && group.blocksRaycasts);
            // A right-button press is not taken, so the log keeps only the two entries from the
            // reset.
            button.OnPointerDown(new PointerEventData { button = PointerEventData.InputButton.Right });
            Assert.Equal(2, mLog.Count);

            // Disabled before the engine's Start, it stays disabled after it.
            var early = MakeButton(scene, AdvancedButton.ButtonMode.Button, false);
            Assert.False(early.IsEnable);
            Assert.True(early.BgDisableRT.gameObject.activeSelf);
            Assert.False(early.GetComponent<CanvasGroup>().interactable);
        }
    }

    [Fact]
    public void PressFiresOnceOrRepeatsWhileHeld()
    {
        using (var scene = new Scene())
        {
            var button = MakeButton(scene, AdvancedButton.ButtonMode.Button);
            // An interval of 0.25 at 0.125 per frame is two frames per interval, so six held
            // frames last 0.75 s.
            button.PressInterval = 0.25f;
            Time.deltaTime = 0.125f;
            void hold()
            {
                button.OnPointerDown(At(200, 100));
                for (int i = 0; i < 6; i++)
                    button.gameObject.SendMessage("Update");
                button.OnPointerUp(At(200, 100));
            }
            // The first hold, with PressOnce as MakeButton left it, gives one press; the repeating
            // hold gives three; the two Updates after release give none.
            hold();
            button.PressOnce = false;
            hold();
            button.gameObject.SendMessage("Update");
            button.gameObject.SendMessage("Update");
            Assert.Equal(new[] { "down", "press", "up", "down", "press", "press", "press", "up" }, mLog);
        }
    }
}
