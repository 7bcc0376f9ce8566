/*
 * Drives the UI extension components by calling their pointer handlers, sending engine messages
 * and building meshes by hand. It then checks transforms, material properties, animator parameters
 * and vertex positions. Each test owns a Scene, so the objects it creates are destroyed with it.
 * The GraphicColorSetter test also tracks which materials the setter owns: the setter clones its
 * configured material for each target, greys the clones, and destroys only those clones when it is
 * removed.
 */
using System.Collections.Generic;
using Plugins.MobaEditor.Scripts.UIExtensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests
{
    [Fact]
    public void DragableObjectShrinksWhilePressedAndFollowsThePointerHeight()
    {
        using (var scene = new Scene())
        {
            var card = scene.Add("Card", null, typeof(DragableObject));
            card.transform.localPosition = new Vector3(5, 0, 7);
            var drag = card.GetComponent<DragableObject>();
            // Pressing scales the card to 0.95 on every axis, and releasing restores a scale of
            // one.
            drag.OnPointerDown(new PointerEventData());
            Assert.Equal(new Vector3(0.95f, 0.95f, 0.95f), card.transform.localScale);
            // Dragging copies only the pointer's y into localPosition.y. The pointer's x of 300 is
            // ignored, and the card's x and z keep 5 and 7.
            Input.mousePosition = new Vector3(300, 120, 0);
            drag.OnDrag(new PointerEventData());
            Assert.Equal(new Vector3(5, 120, 7), card.transform.localPosition);
            drag.OnPointerUp(new PointerEventData());
            Assert.Equal(Vector3.one, card.transform.localScale);
        }
    }

    [Fact]
    public void GraphicColorSetterGreysCopiesOfEachTargetMaterial()
    {
        using (var scene = new Scene())
        {
            var grey = new Material { name = "Grey" };
            grey.SetInt("_IsGray", 0);
            grey.SetColor("_GrayMulColor", Color.white);
            // Text derives from Graphic, so both kinds go into the same Targets array.
            var icon = scene.Add("Icon", null, typeof(Graphic)).GetComponent<Graphic>();
            var label = scene.Add("Label", null, typeof(Text)).GetComponent<Text>();
            // Own materials, so the default UI material that all graphics share is never destroyed.
            icon.material = new Material();
            label.material = new Material();
            var setter = scene.Add("Setter", null, typeof(GraphicColorSetter)).GetComponent<GraphicColorSetter>();
            setter.ColorChangeable = grey;
            setter.Color = Color.green;
            setter.Targets = new Graphic[] { icon, label };

            // One Update replaces each target's material with a clone of grey, named with the
            // (Clone) suffix. Each clone has _IsGray set to 1 and the setter's Color as
            // _GrayMulColor, while the source material stays at 0.
            setter.gameObject.SendMessage("Update");
            var copies = new[] { icon.material, label.material };
            foreach (var copy in copies)
            {
                Assert.Equal("Grey(Clone)", copy.name);
                Assert.Equal(1, copy.GetInt("_IsGray"));
                Assert.Equal(Color.green, copy.GetColor("_GrayMulColor"));
            }
            Assert.Equal(0, grey.GetInt("_IsGray"));

            // Disabling turns the grey off on the clones but leaves them on their targets.
            setter.enabled = false;
            Assert.All(copies, copy => Assert.Equal(0, copy.GetInt("_IsGray")));
            // A target that never got a copy keeps its own material.
            var badge = scene.Add("Badge", null, typeof(Graphic)).GetComponent<Graphic>();
            var own = badge.material = new Material();
            setter.Targets = new Graphic[] { icon, label, badge };
            // Destroying the setter destroys the clones it made. copy == null uses Unity's
            // equality, which treats destroyed objects as null.
            Object.DestroyImmediate(setter);
            Assert.All(copies, copy => Assert.True(copy == null));
            Assert.True(own != null);
        }
    }

    [Fact]
    public void UIAnimatorSchedulerEntersOnStartAndSetsStateCodes()
    {
        using (var scene = new Scene())
        {
            var tab = scene.Add("Tab", null, typeof(Animator), typeof(UIAnimatorScheduler));
            var animator = tab.GetComponent<Animator>();
            var ui = tab.GetComponent<UIAnimatorScheduler>();
            // Start sets the Enter parameter, and the scheduler begins in Normal.
            tab.SendMessage("Start");
            Assert.True(animator.GetBool("Enter"));
            Assert.Equal(UIAnimatorScheduler.State.Normal, ui.CurrentState);

            // A click in Normal sets Click and leaves the state unchanged.
            ui.OnPointerClick(new PointerEventData());
            Assert.True(animator.GetBool("Click"));
            Assert.Equal(UIAnimatorScheduler.State.Normal, ui.CurrentState);

            var codes = new List<int>();
            // Each state writes its own StateCode: Selection 30, Highlight 40, Disabled 50.
            foreach (var state in new[] { UIAnimatorScheduler.State.Selection, UIAnimatorScheduler.State.Highlight, UIAnimatorScheduler.State.Disabled })
            {
                ui.ChangeState(state);
                codes.Add(animator.GetInteger("StateCode"));
            }
            Assert.Equal(new[] { 30, 40, 50 }, codes);
            // In Disabled a click sets Disabled_Click instead, and the state stays Disabled.
            ui.OnPointerClick(new PointerEventData());
            Assert.True(animator.GetBool("Disabled_Click"));
            Assert.Equal(UIAnimatorScheduler.State.Disabled, ui.CurrentState);
        }
    }

    [Fact]
    public void UIAnimatorSchedulerWithoutAnimatorTurnsItselfOff()
    {
        using (var scene = new Scene())
        {
            var ui = scene.Add("Tab", null, typeof(UIAnimatorScheduler)).GetComponent<UIAnimatorScheduler>();
            // With no Animator on the object, Start disables the component.
            ui.gameObject.SendMessage("Start");
            Assert.False(ui.enabled);
        }
    }

    [Fact]
    public void TextSpacingShiftsCharactersByTheirIndexWithinEachLine()
    {
        using (var scene = new Scene())
        {
            var label = scene.Add("Label", null, typeof(Text), typeof(TextSpacing));
            // The line break counts as a character, so the first line holds three quads and the
            // second holds two.
            label.GetComponent<Text>().text = "ab\ncd";
            var spacing = label.GetComponent<TextSpacing>();
            spacing._textSpacing = 2;
            var vh = new VertexHelper();
            // One quad for each character, the line break included, 10 apart and 8 wide.
            for (int q = 0; q < 5; q++)
            {
                vh.AddUIVertexQuad(new[]
                {
                    new UIVertex { position = new Vector3(10 * q, 0, 0) },
                    new UIVertex { position = new Vector3(10 * q, 10, 0) },
                    new UIVertex { position = new Vector3(10 * q + 8, 10, 0) },
                    new UIVertex { position = new Vector3(10 * q + 8, 0, 0) },
                });
            }
            // ModifyMesh shifts each quad right by _textSpacing times its index within its line.
            // Quad 2 (the break) moves 4, from 20 to 24, while quad 3, the first of the second
            // line, stays at 30.
            spacing.ModifyMesh(vh);

            var xs = new float[vh.currentVertCount];
            for (int i = 0; i < xs.Length; i++)
            {
                var vertex = new UIVertex();
                vh.PopulateUIVertex(ref vertex, i);
                xs[i] = vertex.position.x;
            }
            // Each quad gives four x values in the order 10q, 10q, 10q+8, 10q+8, so the expected
            // row reads in groups of four.
            Assert.Equal(new float[] { 0, 0, 8, 8, 12, 12, 20, 20, 24, 24, 32, 32, 30, 30, 38, 38, 42, 42, 50, 50 }, xs);
        }
    }

    [Fact]
    public void LoopScrollerViewPlacesAndUpdatesItemsByIndex()
    {
        using (var scene = new Scene())
        {
            var content = scene.Add("Content", null, typeof(RectTransform));
            var template = scene.Add("Template", null, typeof(RectTransform), typeof(LoopScrollItem));
            // The view hangs under Content, and the template is kept outside it. The items are
            // created as children of the view.
            var viewObject = scene.Add("View", content.transform, typeof(RectTransform), typeof(LoopScrollerView));
            var view = viewObject.GetComponent<LoopScrollerView>();
            view.ItemTemplate = template;
            view.ItemCount = 3;
            view.ItemSize = new Vector2(100, 50);
            view.Spacing = 10;
            var updated = new List<int>();
            // Every placed item raises OnUpdateItem with its index, and the indices are collected
            // here in order.
            view.OnUpdateItem.AddListener(updated.Add);
            viewObject.SendMessage("Start");

            Assert.Equal(new[] { 0, 1, 2 }, updated);
            Assert.Equal(3, viewObject.transform.childCount);
            for (int i = 0; i < 3; i++)
            {
                var item = viewObject.transform.Find("Item_00" + i);
                // Items sit half a width to the left (x -50) and step down by height plus spacing,
                // 50 + 10 = 60, so item 2 is at y -120.
                Assert.Equal(new Vector3(-50, -60 * i, 0), item.localPosition);
                Assert.Equal(i, item.GetComponent<LoopScrollItem>().Index);
            }
        }
    }
}
