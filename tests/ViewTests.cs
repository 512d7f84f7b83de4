/*
 * Tests the views that display a Resource: label text and colour, text chosen by amount, bar
 * position and colour animation, and animator parameters. A view is given a resource with
 * SetResource, shows its values at once, and follows its changes only while enabled. Bar
 * animations advance with played frames, at 0.25 s each, while label and text updates appear as
 * soon as the change's Task is waited on.
 */
using System.Collections.Generic;
using BeastBreaker.Resources;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BeastBreaker.Tests
{
    public class ViewTests
    {
        static readonly Color Green = new Color(0, 1, 0);
        static readonly Color Red = new Color(1, 0, 0);

        /// <summary>
        /// Builds a label view on its own object with a TMP_Text, a format string and the colours
        /// for start, above start and below start.
        /// </summary>
        static ResourceLabelView Label(string format = "{value}/{max}", bool changeColor = false, bool autoActivate = false)
        {
            var view = new GameObject("Label").AddComponent<ResourceLabelView>();
            view.label = view.gameObject.AddComponent<TMP_Text>();
            view.format = format;
            view.changeColor = changeColor;
            view.autoActivate = autoActivate;
            view.defaultColor = Color.white;
            view.aboveStartAmntColor = Green;
            view.belowStartAmntColor = Red;
            return view;
        }

        [Fact]
        public void LabelFollowsTheResourceUntilCleared()
        {
            var gold = new Resource(3, 10);
            var view = Label();
            view.SetResource(gold);
            // SetResource shows the current values before any change.
            Assert.Equal("3/10", view.label.text);
            gold.Gain(4).Wait();
            Assert.Equal("7/10", view.label.text);
            var unbounded = Label("{remaining} left");
            unbounded.SetResource(new Resource(2));
            // {remaining} for a resource without a max is shown as ∞.
            Assert.Equal("∞ left", unbounded.label.text);

            // A disabled view ignores changes. Re-enabling it refreshes the text to the current
            // 8/10.
            view.enabled = false;
            gold.Gain(1).Wait();
            Assert.Equal("7/10", view.label.text);
            view.enabled = true;
            Assert.Equal("8/10", view.label.text);

            // After DisplayUnknown the text stays "?", even when the amount changes.
            view.DisplayUnknown();
            gold.Gain(1).Wait();
            Assert.Equal("?", view.label.text);
        }

        [Fact]
        public void LabelColoursAgainstStartAndAutoActivates()
        {
            var gold = new Resource(3, 10);
            var view = Label(changeColor: true);
            view.SetResource(gold);
            // The colour compares against the amount at SetResource, which is 3: white at 3, green
            // at 4, red at 2.
            Assert.Equal(Color.white, view.label.color);
            gold.Gain(1).Wait();
            Assert.Equal(Green, view.label.color);
            gold.Lose(2).Wait();
            Assert.Equal(Red, view.label.color);

            var shown = Label(autoActivate: true);
            var flag = new Resource(1, 5);
            shown.SetResource(flag);
            // With autoActivate, an amount of 0 hides the object, and a gain to 2 shows it again
            // with updated text.
            flag.Lose(1).Wait();
            Assert.False(shown.gameObject.activeSelf);
            flag.Gain(2).Wait();
            Assert.True(shown.gameObject.activeSelf);
            Assert.Equal("2/5", shown.label.text);

            // A gain after the view is destroyed must not throw. The test has no assertion here
            // and fails only on an exception.
            Object.Destroy(shown.gameObject);
            Frames.Play();
            flag.Gain(1).Wait();
        }

        [Fact]
        public void ViewsSetWhileDisabledListenOnlyWhileEnabled()
        {
            var gold = new Resource(3, 10);
            var label = Label();
            var text = new GameObject("Text").AddComponent<ResourceTextView>();
            text.label = text.gameObject.AddComponent<TMP_Text>();
            var bar = new GameObject("Bar").AddComponent<ResourceBarView>();
            bar.percentBar = (RectTransform)new GameObject("Fill", typeof(RectTransform)).transform;
            bar.colorTargets = new Image[0];
            bar.gainAnimation = new ResourceBarView.ChangeAnimation { colorCurve = Blend(Red, Green) };

            // Each view is given the resource while disabled, then toggled on and off. The gain
            // made while they are disabled is expected to change none of them: label 3/10, text
            // for 3, bar 3/10 = 0.3.
            foreach (ResourceView view in new ResourceView[] { label, text, bar })
            {
                view.enabled = false;
                view.SetResource(gold);
                view.enabled = true;
                view.enabled = false;
            }
            gold.Gain(4).Wait();
            Frames.Play(5);
            Assert.Equal("3/10", label.label.text);
            Assert.Equal("<b>3</b> objects", text.label.text);
            Assert.Equal(0.3f, bar.percentBar.anchorMax.x);
        }

        [Fact]
        public void TextViewPicksTextByAmount()
        {
            var view = new GameObject("Text").AddComponent<ResourceTextView>();
            view.label = view.gameObject.AddComponent<TMP_Text>();
            // A resource without a max. The text is "No objects!" at 0, singular at 1 and plural
            // at 2.
            var eggs = new Resource(0);
            view.SetResource(eggs);
            Assert.Equal("No objects!", view.label.text);
            eggs.Gain(1).Wait();
            Assert.Equal("<b>1</b> object", view.label.text);
            eggs.Gain(1).Wait();
            Assert.Equal("<b>2</b> objects", view.label.text);
        }

        static Gradient Blend(Color from, Color to)
        {
            var gradient = new Gradient();
            // Two colour keys from one colour to the other at full alpha.
            gradient.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(1, 0) });
            return gradient;
        }

        [Fact]
        public void BarMovesAlongItsCurveAndColoursItsTargets()
        {
            var bar = new GameObject("Bar").AddComponent<ResourceBarView>();
            bar.percentBar = (RectTransform)new GameObject("Fill", typeof(RectTransform)).transform;
            bar.colorTargets = new[] { bar.gameObject.AddComponent<Image>() };
            bar.gainAnimation = new ResourceBarView.ChangeAnimation { colorCurve = Blend(Red, Green), duration = 1 };
            bar.flashAnimation = new ResourceBarView.ChangeAnimation { colorCurve = Blend(Color.white, Red), duration = 0.5f };
            bar.label = Label();
            var health = new Resource(2, 10);

            bar.SetResource(health);
            // The first SetResource places the bar at 2/10 = 0.2 without animating.
            Assert.Equal(0.2f, bar.percentBar.anchorMax.x);
            Assert.Equal("2/10", bar.label.label.text);
            Frames.Play();
            health.Gain(4).Wait();
            // Right after the gain, the colour is a quarter of the way from red to green. The bar
            // has covered 0.15625 of the 0.4 rise from 0.2 to 0.6.
            Assert.Equal(0.2f + 0.4f * 0.15625f, bar.percentBar.anchorMax.x, 4);
            Assert.Equal(new Color(0.75f, 0.25f, 0), bar.colorTargets[0].color);
            // Three more frames complete the 1 s animation: the bar sits at 0.6 and the colour
            // ends green.
            Frames.Play(3);
            Assert.Equal(0.6f, bar.percentBar.anchorMax.x, 4);
            Assert.Equal(Green, bar.colorTargets[0].color);

            bar.Flash();
            // Flash sets the colour halfway from white to red and leaves the bar where it is.
            Assert.Equal(new Color(1, 0.5f, 0.5f), bar.colorTargets[0].color);
            Assert.Equal(0.6f, bar.percentBar.anchorMax.x, 4);

            // A bar needs a max, so a resource without one logs an error.
            var errors = Frames.Logs(() => bar.SetResource(new Resource(1)));
            Assert.Equal(new[] { "Error ResourceBarView can only display resources with max values!" }, errors);
        }

        [Fact]
        public void AnimatorFollowsAmountAndTheViewsNewResource()
        {
            var view = Label();
            var viewAnimator = view.gameObject.AddComponent<ResourceViewAnimator>();
            var animator = view.gameObject.AddComponent<Animator>();
            viewAnimator.animator = animator;
            var gold = new Resource(2, 10);

            view.SetResource(gold);
            // The animator's Amount follows the amount, and the Gain or Lose bool follows the
            // direction of the last change.
            Assert.Equal(2, animator.GetInteger("Amount"));
            gold.Gain(1).Wait();
            Assert.Equal(3, animator.GetInteger("Amount"));
            Assert.True(animator.GetBool("Gain"));
            Assert.False(animator.GetBool("Lose"));
            gold.Lose(2).Wait();
            Assert.True(animator.GetBool("Lose"));

            // After switching to a new resource, the animator shows its amount of 7 and ignores
            // later changes to the old one.
            view.SetResource(new Resource(7));
            gold.Gain(5).Wait();
            Assert.Equal(7, animator.GetInteger("Amount"));
        }
    }
}
