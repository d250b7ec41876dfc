/*
 * Tests UI components against the engine stub: scrolling to a cell, detecting presses outside a
 * panel, a primitive animation and toggle group lookup. The stub keeps its objects in static
 * state, so the assembly attribute turns off parallel test runs and Dispose clears that state with
 * Engine.Reset after each test.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ComponentsTests : IDisposable
{
	public void Dispose() => Engine.Reset();

	[Fact]
	public void ScrollToCellTweensARowBelowUntilItsBottomMeetsTheViewport()
	{
		var scroller = new GameObject("scroller").AddComponent<ScrollRectScroller>();
		// The test takes the viewport as child 2 and the content as child 1 of the scroller.
		var viewport = (RectTransform)scroller.transform.GetChild(2);
		var content = (RectTransform)scroller.transform.GetChild(1);
		viewport.sizeDelta = new Vector2(300, 500);
		var cell = new RectTransform[2];
		for (int i = 0; i < 2; i++)
		{
			cell[i] = (RectTransform)new GameObject("row").transform;
			cell[i].SetParent(content);
			// Rows keep the default size 100 and pivot 0.5, so row 0 at -950 has its bottom at
			// -1000; to line that up with the bottom of the 500-high viewport the content must sit
			// at 1000 - 500 = 500.
			cell[i].anchoredPosition = new Vector2(0, i == 0 ? -950 : -750);
		}
		var calls = 0;
		// A pending scroll velocity is set so the test can check that the tween clears it.
		scroller.GetComponentInChildren<ScrollRect>().velocity = new Vector2(0, 40);
		scroller.ScrollToCell(cell[0], 1f, () => calls++);
		// After one frame the tween is partway, between 0.1 and 499.
		Engine.Step();
		Assert.InRange(content.anchoredPosition.y, 0.1f, 499);
		// 1.2 seconds outlasts the 1-second tween, so the content ends at 500 and the callback
		// runs once.
		Engine.Run(1.2f);
		Assert.Equal(500, content.anchoredPosition.y, 2);
		Assert.Equal(0, scroller.GetComponentInChildren<ScrollRect>().velocity.y);
		Assert.Equal(1, calls);

		// Row 1 (bottom at -800) is already inside the view at 500, so the content stays put, but
		// the callback still runs.
		scroller.ScrollToCell(cell[1], 1f, () => calls++);
		Engine.Run(1.2f);
		Assert.Equal(500, content.anchoredPosition.y, 2);
		Assert.Equal(2, calls);
	}

	[Fact]
	public void OutsidePressIsRaisedOnlyForPressesOutsideWhileEnabled()
	{
		var panel = new GameObject("panel");
		var inside = new GameObject("inside");
		inside.transform.SetParent(panel.transform);
		var detector = panel.AddComponent<OutsidePressDetectorComponent>();
		var outside = new GameObject("outside");
		var raised = 0;
		detector.outsidePressDetected.AddListener(d => raised++);

		// A press on a child of the panel counts as inside; a press on an unrelated object raises
		// the event once, and after the detector is disabled a further outside press raises
		// nothing.
		Engine.Press(inside);
		Engine.Step();
		Assert.Equal(0, raised);
		Engine.Press(outside);
		Engine.Step();
		Assert.Equal(1, raised);
		detector.enabled = false;
		Engine.Press(outside);
		Engine.Step();
		Assert.Equal(1, raised);

		var other = new GameObject("other").AddComponent<OutsidePressDetectorComponent>();
		Engine.Set(other, "m_nonClosingTransforms", new[] { inside.transform });
		Engine.Press(panel);
		Engine.Step();
		Assert.Equal(1, raised);
	}

	[Fact]
	public void PrimitiveAnimationReplaysHidesAtTheEndAndCancels()
	{
		var go = new GameObject("anim");
		var animation = go.AddComponent<PrimitiveAnimation>();
		go.GetComponent<Animator>().endEvent = "HandleCompleted";
		var completedWhileVisible = (bool?)null;
		animation.CompletedEvent.AddListener(() => completedWhileVisible = go.activeSelf);
		Engine.Run(0.5f);
		Assert.InRange(animation.Progress, 0.4f, 0.6f);
		// DoAnimation restarts the progress from about 0 even though the first run was half done.
		animation.DoAnimation();
		Assert.InRange(animation.Progress, 0f, 0.01f);
		Engine.Run(1.1f);
		Assert.False(go.activeSelf);
		// After 1.1 more seconds the object is hidden, and the completed listener already saw it
		// hidden.
		Assert.False(completedWhileVisible);
		// DoAnimation shows the object again, and Cancel hides it at once.
		animation.DoAnimation();
		Assert.True(go.activeSelf);
		animation.Cancel();
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void ToggleTakesTheNearestAncestorsGroup()
	{
		var root = new GameObject("root");
		var group = root.AddComponent<ToggleGroup>();
		var middle = new GameObject("middle");
		middle.transform.SetParent(root.transform);
		var holder = new GameObject("holder");
		holder.transform.SetParent(middle.transform);
		var toggle = new GameObject("toggle");
		toggle.transform.SetParent(holder.transform);
		// Only the setter is added, yet both objects end up with a Toggle. The toggle sits three
		// levels below root and gets root's group after one frame, while lone has no ancestors and
		// keeps null.
		toggle.AddComponent<SetToggleGroupFromAncestors>();
		var lone = new GameObject("lone").AddComponent<SetToggleGroupFromAncestors>();
		Engine.Step();
		Assert.Same(group, toggle.GetComponent<Toggle>().group);
		Assert.Null(lone.GetComponent<Toggle>().group);
	}
}
