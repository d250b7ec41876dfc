// Stand-in for the Unity engine, which is not rebuilt here: objects, components, the hierarchy and
// its plain lifecycle (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), driven by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T>(T original) where T : Object
		{
			var source = original as GameObject ?? ((Component)(object)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = Engine.CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
				Engine.CopyFields(pair.Key, pair.Value, map);
			if (clone.activeInHierarchy)
				Engine.Activate(clone);
			return (T)map[original];
		}

		/// <summary>
		/// Takes only a GameObject here, unlike Unity, whose Destroy also takes a component or any
		/// other object.
		/// </summary>
		public static void Destroy(GameObject gameObject) => Engine.Destroy(gameObject);

		public static T[] FindObjectsOfType<T>() where T : class =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool m_activeSelf = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			// A new object gets a RectTransform here, unlike Unity, which gives it a plain
			// Transform.
			components.Add(new RectTransform { gameObject = this });
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			var wasActive = activeInHierarchy;
			m_activeSelf = value;
			Engine.Changed(this, wasActive);
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// Searches inactive children too, unlike Unity, whose call without includeInactive skips
		/// inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>() where T : class =>
			GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(required.type.IsInstanceOfType))
					AddComponent(required.type);
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			Engine.Fill(component);
			Engine.Wake(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true, awake, started;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (awake && gameObject.activeInHierarchy)
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal List<IEnumerator> coroutines = new List<IEnumerator>();

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
				coroutines.Add(routine);
		}

		public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		internal Transform m_parent;

		public Transform parent { get => m_parent; set => SetParent(value); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Matches only a direct child's name, unlike Unity, which also follows paths split by '/'.
		/// </summary>
		public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

		public void SetParent(Transform newParent)
		{
			var wasActive = gameObject.activeInHierarchy;
			m_parent?.children.Remove(this);
			m_parent = newParent;
			newParent?.children.Add(this);
			Engine.Changed(gameObject, wasActive);
		}

		public bool IsChildOf(Transform other) => this == other || (m_parent != null && m_parent.IsChildOf(other));
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }

		// *host*: the size of the rect.
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchoredPosition;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal)
				sizeDelta.x = size;
			else
				sizeDelta.y = size;
		}
	}
}
