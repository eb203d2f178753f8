using System;
using System.Linq;
using UnityEngine;

// Plays the scene of play/ through its own commands, with Random seeded.
public class Game
{
	public readonly Scene scene;
	public GameApp app => scene.app;

	public Game(int seed = 1)
	{
		GameApp.isDebuging = GameApp.invertY = false;
		UnityEngine.Random.InitState(seed);
		scene = new Scene();
	}

	public string Do(params string[] lines) => string.Concat(lines.Select(scene.Do));

	// The mouse command that points at a world point in the current view.
	public string at(float x, float z, float y = 10)
	{
		Transform cam = Camera.current.transform;
		Vector3 p = Quaternion.Inverse(cam.rotation) * (new Vector3(x, y, z) - cam.position);
		float k = 360 / MathF.Tan(MathF.PI / 6) / p.z;
		return $"mouse {MathF.Round(640 + p.x * k)} {MathF.Round(360 + p.y * k)}";
	}

	// Pans the current view so that its centre comes near x, z.
	public void look(float x, float z)
	{
		CameraController cam = app.onBase ? app.baseCam : app.enemyCam;
		float speed = cam.moveSpeed * -cam.camLens.localPosition.z / cam.minZoom;
		Vector3 at = cam.camYaw.position;
		Do(FormattableString.Invariant($"axis Horizontal {Math.Sign(x - at.x)} {Math.Abs(x - at.x) / speed}"),
			FormattableString.Invariant($"axis Vertical {Math.Sign(z - at.z)} {Math.Abs(z - at.z) / speed}"));
	}

	public Building build(string type, float x, float z)
	{
		Do("btn " + type, at(x, z), "click", "rclick");
		return app.baseStats.buildings.Last();
	}

	public Building hq() => build("HQ", 640, 640);

	// How many active objects of that name stand on your side (or on the opponent's).
	public static int count(string name, bool yours = true) =>
		Engine.scene.Count(o => o.name == name && o.activeInHierarchy && o.transform.position.z < 1100 == yours);
}
