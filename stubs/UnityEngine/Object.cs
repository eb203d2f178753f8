// A plain stand-in for the Unity engine, not the engine: scene objects, Instantiate and Destroy,
// and the frame that the start runs (Engine.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in Unity.
		static bool gone(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => gone(a) || gone(b) ? gone(a) && gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !gone(o);

		// Copies the whole object; fields that point inside the original's hierarchy point at the copy's counterparts.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			var map = new Dictionary<Object, Object>();
			// The original is cast to GameObject, so passing a component throws here. Unity
			// instead copies the component's whole GameObject and returns the matching component.
			GameObject copy = clone((GameObject)(Object)original, map);
			foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(c) is Object v && map.TryGetValue(v, out var to))
							f.SetValue(c, to);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return (T)(Object)copy;
		}

		static GameObject clone(GameObject o, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(o.name) { layer = o.layer, activeSelf = o.activeSelf };
			map[o] = copy;
			map[o.transform] = copy.transform;
			copy.transform.localPosition = o.transform.localPosition;
			copy.transform.localRotation = o.transform.localRotation;
			copy.transform.localScale = o.transform.localScale;
			foreach (var c in o.components.Where(c => !(c is Transform)))
			{
				var cc = (Component)c.MemberwiseClone();
				if (cc is MonoBehaviour m)
					m.started = false;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in o.transform)
				clone(child.gameObject, map).transform.parent = copy.transform;
			return copy;
		}

		// Destroys at the end of the frame in which t seconds of game time have passed.
		public static void Destroy(GameObject obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public bool activeSelf { get; internal set; } = true;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Only the flag changes; unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { owner = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public T GetComponent<T>() => owner.GetComponent<T>();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	// Setting parent keeps the local values.
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => _parent;
			// Unity's parent setter keeps the world position, rotation and scale and changes the
			// local values instead.
			set
			{
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set
			{
				if (parent == null)
					localPosition = value;
				else
				{
					Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
					localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
				}
			}
		}
		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public void Translate(Vector3 v, Space space = Space.Self) => position += space == Space.Self ? rotation * v : v;
		public void Translate(float x, float y, float z, Space space = Space.Self) => Translate(new Vector3(x, y, z), space);
		public void Rotate(float x, float y, float z, Space space = Space.Self)
		{
			if (space == Space.Self)
				localRotation = localRotation * Quaternion.Euler(x, y, z);
			else
				rotation = Quaternion.Euler(x, y, z) * rotation;
		}
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
	}

	// The engine's loop, which the start drives.
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(GameObject obj, float due)> destroys = new List<(GameObject, float)>();
		public static IEnumerable<GameObject> scene => objects;

		public static void Reset()
		{
			objects.Clear();
			destroys.Clear();
			Time.time = 0;
			Input.Reset();
		}

		// One frame: Start once before the first Update, then Update, on each MonoBehaviour of an
		// active object; then the Destroys that are due.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.NextFrame();
			var all = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in all.Where(b => !b.started && live(b)))
			{
				b.started = true;
				call(b, "Start");
			}
			foreach (var b in all.Where(b => b.started && live(b)))
				call(b, "Update");
			foreach (var d in destroys.Where(d => d.due <= Time.time + 1e-4f).ToList())
			{
				destroys.Remove(d);
				d.obj.transform.parent = null;
				kill(d.obj);
			}
		}

		static bool live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

		static void call(MonoBehaviour b, string method) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
				?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

		static void kill(GameObject o)
		{
			o.destroyed = true;
			objects.Remove(o);
			foreach (var c in o.components)
				c.destroyed = true;
			foreach (Transform child in o.transform)
				kill(child.gameObject);
		}
	}

	public static class Time
	{
		public static float deltaTime, time;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}
}
