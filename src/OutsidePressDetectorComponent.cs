/*
 * Wraps an OutsidePressDetector that listens only while this component is enabled, and re-raises
 * each detected press as a UnityEvent carrying this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class OutsidePressDetectorComponent : MonoBehaviour
{
	OutsidePressDetector m_outsidePressDetector;
	public Transform[] m_nonClosingTransforms;

	void Awake()
	{
		// With no transforms configured, presses on this object's own transform are the ones that
		// do not count as outside.
		if (m_nonClosingTransforms == null || m_nonClosingTransforms.Length == 0)
		{
			m_nonClosingTransforms = new Transform[]
			{
				this.transform,
			};
		}

		m_outsidePressDetector = new OutsidePressDetector(m_nonClosingTransforms);
		m_outsidePressDetector.outsidePressDetected += this.OnOutsidePressDetected;
	}

	void OnEnable()
	{
		m_outsidePressDetector.isListeningToOutsidePresses = true;
	}

	void OnDisable()
	{
		m_outsidePressDetector.isListeningToOutsidePresses = false;
	}
		
	[System.Serializable]
	public class OutsidePressDetectedEvent : UnityEvent<OutsidePressDetectorComponent>
	{
	}
	public OutsidePressDetectedEvent outsidePressDetected;
	void OnOutsidePressDetected(object sender, EventArgs e)
	{
		this.outsidePressDetected.Invoke(this);
	}

}
