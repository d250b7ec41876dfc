/*
 * Tweens a ScrollRect's content so that a given cell becomes visible, forcing a layout rebuild
 * first so that positions are current.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Utils;

public class ScrollRectScroller : MonoBehaviour
{
	[SerializeField]
	[NotNull]
	ScrollRect m_scrollRect;
	[NotNull]
	[SerializeField]
	RectTransform m_content;
	[SerializeField]
	[NotNull]
	RectTransform m_viewport;

	public void ScrollToCell(RectTransform cell, float time = 1f, Action callback = null)
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(m_scrollRect.transform as RectTransform);

		var viewportHeight = TransformUtils.GetRectHeight(m_viewport);
		var rowHeight = TransformUtils.GetRectHeight(cell);

		var currContentY = m_content.anchoredPosition.y;
		var rowBottomY = cell.anchoredPosition.y + cell.rect.height * cell.pivot.y;
		var rowTopY = -rowBottomY;

		var newContentY = rowTopY; //move the top of the content to be at the top of the viewPort

		// A row already fully inside the viewport keeps the position. A row further down is
		// aligned by its bottom edge; otherwise its top edge is aligned. Example: content at 0,
		// viewport 400, row top 600, height 100 gives 600 - 400 + 100 = 300.
		if (newContentY > currContentY && (newContentY + rowHeight) < (currContentY + viewportHeight))
		{
			newContentY = currContentY;
		}
		else if (currContentY < newContentY)
		{
			newContentY -= viewportHeight;
			newContentY += rowHeight;
		}
		
		// Moves under 0.1 skip the tween and call the callback at once.
		if(Math.Abs(newContentY - currContentY) < 0.1f)
		{
			ActionUtils.CallIfNotNull(callback);
			return;
		}

		var newAnchoredPosition = m_content.anchoredPosition;
		Action<float> tweenUpdate = (float f) =>
		{
			newAnchoredPosition.y = f; 
			m_content.anchoredPosition = newAnchoredPosition;

		};
		LeanTween.value(gameObject, newAnchoredPosition.y, newContentY, time).setOnUpdate(tweenUpdate)
			.setOnComplete(() => 
			{
				// Zeroing velocity stops the ScrollRect's inertia from moving the content after
				// the tween ends.
				m_scrollRect.velocity = Vector2.zero;
				ActionUtils.CallIfNotNull(callback);
			}).setEase(LeanTweenType.easeInOutCirc);
	}
}
