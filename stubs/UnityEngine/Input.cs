// A plain stand-in for the Unity engine, not the engine: input that the start sets for each frame,
// the inspector attributes, UI texts and buttons, and the event system.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Tab, Delete, LeftControl, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8,
		G, H, I, J, K, M, N, U, Mouse0, Mouse1
	}

	public static class Input
	{
		// The start sets what is held, where the pointer is and the axes; a frame reads them.
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		static HashSet<KeyCode> last = new HashSet<KeyCode>(), now = new HashSet<KeyCode>();

		internal static void NextFrame()
		{
			last = now;
			now = new HashSet<KeyCode>(held);
		}
		internal static void Reset()
		{
			held.Clear();
			axes.Clear();
			last.Clear();
			now.Clear();
			mousePosition = default;
		}

		public static bool GetKey(KeyCode key) => now.Contains(key);
		public static bool GetKeyUp(KeyCode key) => last.Contains(key) && !now.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !last.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}
	public class TextAreaAttribute : Attribute { }
	public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		// The start sets it while the pointer works a UI element.
		public bool pointerOverUI;

		public EventSystem() => current = this;
		public bool IsPointerOverGameObject() => pointerOverUI;
	}
}
