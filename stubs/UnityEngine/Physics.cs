// A plain stand-in for the Unity engine, not the engine: box colliders, rays, layers and the camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	// Axis-aligned: the transform's rotation is left out.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 min => transform.position + Vector3.Scale(center - size * 0.5f, transform.lossyScale);
		internal Vector3 max => transform.position + Vector3.Scale(center + size * 0.5f, transform.lossyScale);
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		static IEnumerable<BoxCollider> boxes(int layerMask) => Engine.objects
			.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
			.SelectMany(o => o.GetComponents<BoxCollider>());

		// The nearest box that the ray enters within maxDistance; a box around the origin is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = default;
			foreach (var b in boxes(layerMask))
			{
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				Vector3 min = b.min, max = b.max;
				for (int i = 0; i < 3; i++)
				{
					float o = ray.origin[i], d = ray.direction[i];
					if (d == 0)
					{
						if (o < min[i] || o > max[i])
							far = float.NegativeInfinity;
						continue;
					}
					float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near >= 0 && near <= far && near <= maxDistance && (hit.collider == null || near < hit.distance))
					hit = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = b };
			}
			return hit.collider != null;
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) =>
			boxes(layerMask).Any(b => Enumerable.Range(0, 3).All(i => center[i] + halfExtents[i] > b.min[i] && center[i] - halfExtents[i] < b.max[i]));

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			boxes(layerMask).Where(b => Vector3.Distance(position, closest(b, position)) <= radius).ToArray();

		static Vector3 closest(BoxCollider b, Vector3 p) =>
			new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));
	}

	public static class LayerMask
	{
		// Unity's own layers, then this project's, as its tag manager names them.
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain", "Building" };

		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
		public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	// Looks along its transform's forward (z), with a vertical field of view; the first one active is current.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera current => Engine.objects.Where(o => o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float t = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var d = new Vector3((2 * pos.x / Screen.width - 1) * t * Screen.width / Screen.height, (2 * pos.y / Screen.height - 1) * t, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}
}
