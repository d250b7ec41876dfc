/*
 * Once per frame, through Application.onBeforeRender, checks whether the primary mouse button just
 * went down. If so, it raycasts the UI at the pointer and raises outsidePressDetected unless some
 * hit lies under one of the given transforms. Switching listening on or off adds or removes that
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// While listening, raises outsidePressDetected for each press on an object under none of the
/// non-closing transforms.
/// </summary>
public class OutsidePressDetector
{
	Transform[] m_nonClosingTransforms;
	bool m_isListening;

	public event EventHandler outsidePressDetected;

	public OutsidePressDetector(Transform[] nonClosingTransforms)
	{
		m_nonClosingTransforms = nonClosingTransforms;
	}

	public bool isListeningToOutsidePresses
	{
		get { return m_isListening; }
		set
		{
			// Ignoring a repeated value keeps the handler from being added twice, which would
			// raise the event twice per press.
			if (value == m_isListening)
				return;
			m_isListening = value;
			if (value)
				Application.onBeforeRender += CheckPress;
			else
				Application.onBeforeRender -= CheckPress;
		}
	}

	void CheckPress()
	{
		if (!Input.GetMouseButtonDown(0))
			return;
		var hits = new List<RaycastResult>();
		EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = Input.mousePosition }, hits);
		// A press that hits nothing counts as outside.
		if (!hits.Any(hit => m_nonClosingTransforms.Any(t => hit.gameObject.transform.IsChildOf(t))))
			outsidePressDetected?.Invoke(this, EventArgs.Empty);
	}
}
