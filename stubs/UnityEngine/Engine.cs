// Stand-in for the Unity engine, which is not rebuilt here. Engine is the host's side: it steps
// frames, presses objects and unloads the scene; the rest are the plain engine types the code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(float time, MonoBehaviour target, string method)> invokes = new List<(float, MonoBehaviour, string)>();
		internal static event Action frameUpdate;
		internal static GameObject pressed;
		static List<Action> s_later = new List<Action>();
		static readonly Type[] s_core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>*host* One frame: Starts, Updates, tweens, coroutines, due Invokes, replies, onBeforeRender.</summary>
		public static void Step(float deltaTime = 0.1f)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var replies = s_later;
			s_later = new List<Action>();
			var behaviours = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy).ToList())
			{
				b.started = true;
				Call(b, "Start");
			}
			foreach (var b in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy).ToList())
				Call(b, "Update");
			frameUpdate?.Invoke();
			foreach (var m in behaviours.OfType<MonoBehaviour>())
				foreach (var routine in m.coroutines.ToList())
					if (m.coroutines.Contains(routine) && !routine.MoveNext())
						m.coroutines.Remove(routine);
			foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(due);
				Call(due.target, due.method);
			}
			replies.ForEach(reply => reply());
			Application.Render();
			pressed = null;
		}

		/// <summary>*host* Steps frames for the given time.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += 0.1f)
				Step();
		}

		/// <summary>*host* Presses the object in the next frame: the raycast hits it, the button is down.</summary>
		public static void Press(GameObject gameObject) => pressed = gameObject;

		/// <summary>Runs the action on the next frame step, as a network reply arrives.</summary>
		public static void Later(Action action) => s_later.Add(action);

		/// <summary>*host* Unloads the scene: every object is destroyed, pending calls and prefs dropped.</summary>
		public static void Reset()
		{
			foreach (var root in objects.Where(g => g.transform.parent == null).ToList())
				Destroy(root);
			invokes.Clear();
			s_later.Clear();
			PlayerPrefs.DeleteAll();
		}

		/// <summary>*host* Sets a serialized field, as the scene file does.</summary>
		public static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Declared);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		internal static void Call(object target, string method)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var m = t.GetMethod(method, Declared, null, Type.EmptyTypes, null);
				if (m == null)
					continue;
				try { m.Invoke(target, null); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				return;
			}
		}

		internal static void Changed(GameObject gameObject, bool wasActive)
		{
			if (gameObject.activeInHierarchy == wasActive)
				return;
			if (wasActive)
				Deactivate(gameObject);
			else
				Activate(gameObject);
		}

		internal static void Activate(GameObject gameObject)
		{
			foreach (var component in gameObject.components.ToList())
				Wake(component);
			foreach (var child in gameObject.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Activate(child.gameObject);
		}

		internal static void Wake(Component component)
		{
			if (!(component is Behaviour b) || !b.gameObject.activeInHierarchy)
				return;
			if (!b.awake)
			{
				b.awake = true;
				Call(b, "Awake");
			}
			if (b.enabled && b.gameObject.activeInHierarchy)
				Call(b, "OnEnable");
		}

		static void Deactivate(GameObject gameObject)
		{
			foreach (var b in gameObject.components.OfType<Behaviour>().ToList())
			{
				if (b.awake && b.enabled)
					Call(b, "OnDisable");
				(b as MonoBehaviour)?.coroutines.Clear();
			}
			foreach (var child in gameObject.transform.children.ToList())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		/// <summary>
		/// Tears the tree down at once, within the call, unlike Unity's Object.Destroy, which waits
		/// until after the current Update loop.
		/// </summary>
		internal static void Destroy(GameObject gameObject)
		{
			if (gameObject.activeInHierarchy)
				Deactivate(gameObject);
			foreach (var child in gameObject.transform.children.ToList())
				Destroy(child.gameObject);
			foreach (var b in gameObject.components.OfType<Behaviour>().Where(b => b.awake))
				Call(b, "OnDestroy");
			invokes.RemoveAll(i => i.target.gameObject == gameObject);
			gameObject.transform.m_parent?.children.Remove(gameObject.transform);
			objects.Remove(gameObject);
		}

		/// <summary>Null serialized fields of the game's scripts get what a saved object holds.</summary>
		internal static void Fill(Component component)
		{
			for (var t = component.GetType(); !s_core.Contains(t); t = t.BaseType)
			{
				if (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"))
					continue;
				foreach (var f in t.GetFields(Declared))
				{
					// Unlike Unity, an unset GameObject, Transform or engine-component field gets
					// a new child object instead of staying null. A null string stays null, since
					// string has no parameterless constructor, where Unity's deserialization gives
					// an empty string.
					var type = f.FieldType;
					if (f.GetValue(component) != null || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
						continue;
					object value = null;
					if (type.IsArray)
						value = Array.CreateInstance(type.GetElementType(), 0);
					else if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
						value = type == typeof(GameObject) ? Child(component, f.Name) : Child(component, f.Name).transform;
					else if (typeof(Component).IsAssignableFrom(type) && type.Namespace?.StartsWith("UnityEngine") == true)
						value = Child(component, f.Name).AddComponent(type);
					else if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null && !typeof(Object).IsAssignableFrom(type))
						value = Activator.CreateInstance(type);
					f.SetValue(component, value);
				}
			}
		}

		static GameObject Child(Component component, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(component.transform);
			return child;
		}

		internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name) { m_activeSelf = source.m_activeSelf };
			map[source] = clone;
			map[source.transform] = clone.transform;
			if (parent != null)
			{
				clone.transform.m_parent = parent;
				parent.children.Add(clone.transform);
			}
			foreach (var component in source.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(component.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[component] = copy;
			}
			foreach (var child in source.transform.children)
				CloneTree(child.gameObject, clone.transform, map);
			return clone;
		}

		/// <summary>Copies fields; references into the cloned hierarchy point at the clones, events start empty.</summary>
		internal static void CopyFields(object source, object copy, Dictionary<object, object> map)
		{
			if (source is Behaviour b)
				((Behaviour)copy).m_enabled = b.m_enabled;
			// Every declared field is copied, private and non-serialized ones included, whereas
			// Unity's Instantiate copies only serialized fields.
			for (var t = source.GetType(); !s_core.Contains(t); t = t.BaseType)
				foreach (var f in t.GetFields(Declared))
				{
					var value = f.GetValue(source);
					if (value is Delegate)
						value = null;
					else if (value is UnityEventBase)
						value = Activator.CreateInstance(value.GetType());
					else if (value != null && map.TryGetValue(value, out var mapped))
						value = mapped;
					f.SetValue(copy, value);
				}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		/// <summary>
		/// Always the origin here; Unity gives the pointer's current screen position.
		/// </summary>
		public static Vector2 mousePosition => Vector2.zero;
		/// <summary>
		/// True only for button 0 during the step after Engine.Press, since pressed is cleared when
		/// that step ends; Unity reads real device input.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && Engine.pressed != null;
	}

	public static class Application
	{
		public static event UnityAction onBeforeRender;
		internal static void Render() => onBeforeRender?.Invoke();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	/// <summary>Kept in memory for the run.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue = 0) => s_values.TryGetValue(key, out var v) ? (int)v : defaultValue;
		public static void SetInt(string key, int value) => s_values[key] = value;
		public static string GetString(string key, string defaultValue = "") => s_values.TryGetValue(key, out var v) ? (string)v : defaultValue;
		public static void SetString(string key, string value) => s_values[key] = value;
		public static void DeleteAll() => s_values.Clear();
	}

	/// <summary>Missing art: every sprite is a blank placeholder named by its path.</summary>
	public static class Resources
	{
		/// <summary>
		/// Any path gives a new object, never null, and any T other than Sprite gives null; Unity
		/// gives null only when no asset of that type is at the path.
		/// </summary>
		public static T Load<T>(string path) where T : Object => new Sprite { name = path } as T;
	}

	public class Sprite : Object { }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
	}

	public class SerializeField : Attribute { }
	/// <summary>
	/// The header text is dropped; Unity keeps it in the attribute's header field.
	/// </summary>
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public struct AnimatorStateInfo { public float normalizedTime; }

	/// <summary>Plays one clip from the moment its object is enabled; each loop's end calls the end event.</summary>
	public class Animator : Behaviour
	{
		// *host*: the clip's length in seconds and the method its end event names.
		public float clipLength = 1f;
		public string endEvent;
		float m_startTime;
		int m_loops;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
			new AnimatorStateInfo { normalizedTime = (Time.time - m_startTime) / clipLength };

		void OnEnable()
		{
			m_startTime = Time.time;
			m_loops = 0;
		}

		void Update()
		{
			while (m_loops < (int)((Time.time - m_startTime) / clipLength) && gameObject.activeInHierarchy)
			{
				m_loops++;
				if (endEvent != null)
					foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
						Engine.Call(behaviour, endEvent);
			}
		}
	}

	/// <summary>
	/// A plain field that stays 0 unless set. In Unity, lineCount is read-only and comes from the
	/// text the generator last laid out.
	/// </summary>
	public class TextGenerator { public int lineCount; }
}
