// Stand-in for the Unity engine's UI, events and event system, which are not rebuilt here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize = 14;

		/// <summary>Each line break starts a line; a line wraps past width / (fontSize x 0.5) characters.</summary>
		public TextGenerator cachedTextGenerator
		{
			get
			{
				var perLine = Math.Max(1, (int)(((RectTransform)transform).rect.width / (fontSize * 0.5f)));
				var lines = text.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
				return new TextGenerator { lineCount = lines.Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine)) };
			}
		}

		public float preferredHeight => cachedTextGenerator.lineCount * fontSize * 1.2f;
	}

	public class Button : MonoBehaviour { }
	public class InputField : MonoBehaviour { public string text = ""; }
	public class ScrollRect : MonoBehaviour { public Vector2 velocity; }
	public class Toggle : MonoBehaviour { public ToggleGroup group; }
	public class ToggleGroup : MonoBehaviour { }

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Empty here, so no layout is recomputed, unlike Unity, which rebuilds the layout under
		/// the root at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => m_listeners.Add(call);
		public void RemoveListener(UnityAction call) => m_listeners.Remove(call);
		public void Invoke() => m_listeners.ToList().ForEach(l => l());
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => m_listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => m_listeners.Remove(call);
		public void Invoke(T0 arg0) => m_listeners.ToList().ForEach(l => l(arg0));
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();

		/// <summary>Hits the object the host pressed in this frame.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// The position in eventData is ignored, unlike Unity, which hits objects under it;
			// only the host's pressed object is returned.
			if (Engine.pressed != null)
				raycastResults.Add(new RaycastResult { gameObject = Engine.pressed });
		}
	}

	public class PointerEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public struct RaycastResult { public GameObject gameObject; }
}
