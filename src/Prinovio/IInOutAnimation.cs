/*
 * Contract for moving an object between in and out states over a duration, or setting either state
 * instantly.
 */
using UnityEngine;

namespace Prinovio
{		
	public interface IInOutAnimation
	{
		void Animate( bool isIn, float duration, System.Action callback = null);
		void AnimateIn(float duration, System.Action callback = null);
		void AnimateOut(float duration, System.Action callback = null);
		void SetOutStateImmediately();
		void SetInStateImmediately();
	}
}
