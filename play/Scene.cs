// The engine's part of the game: the scene that Unity would load, built with the values the editor
// would set, its frames, the typed commands as keyboard and mouse input, and the screen print.
// Art is a blank placeholder: an empty GameObject named for what it shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every object in the constructor, then advances Engine one frame per dt as Do reads each
/// command, so the game scripts run exactly as many frames as the commands ask for.
/// </summary>
public class Scene
{
	/// <summary>
	/// At 20 frames per second, a command's seconds become a count of frames. The opponent's side
	/// is the same layout moved by enemyShift along z.
	/// </summary>
	public const float dt = 0.05f, enemyShift = 2000;
	public readonly GameApp app;
	public readonly Dictionary<string, BtnBuilding> buttons = new Dictionary<string, BtnBuilding>();
	readonly EventSystem events;
	KeyCode held;

	public Scene()
	{
		// Engine and Input are static, so each new Scene clears the previous one's objects,
		// pending destroys, time and input before building.
		Engine.Reset();
		// Both sides get the same land and hill. The land is centred at z 640 for the base and at
		// z 2640 for the opponent.
		foreach (float z in new[] { 0, enemyShift })
		{
			land("land", 640, 5, 640 + z, 800, 10, 800);
			land("hill", 740, 10, 740 + z, 100, 20, 100);
		}
		// One sea box, with its top at y 0, spans z from -1360 to 4640 and so lies under both
		// lands.
		land("sea", 640, -5, 1640, 4000, 10, 6000);

		// The cameras and the cursors come first, so that the game reads this frame's pointer.
		CameraController baseCam = rig("base", 0, true), enemyCam = rig("enemy", enemyShift, false);
		MapCursor baseCursor = cursor("base", baseCam, true), enemyCursor = cursor("enemy", enemyCam, false);
		// Every field of GameApp is set before frames(0) at the end, which is the first frame and
		// so the one where Start runs.
		app = add<GameApp>(obj("game"));
		(app.baseCam, app.enemyCam, app.baseCursor, app.enemyCursor) = (baseCam, enemyCam, baseCursor, enemyCursor);
		app.onBase = true;
		app.enemyShift = enemyShift;
		Transform lens = app.baseCam.transform;

		// The templates below are inactive objects, so Engine never runs their scripts. The values
		// passed are parts, fuel, build time and size; the HQ, for example, costs 150 parts and
		// 100 fuel, takes 30 s and is 30 across.
		var brain = app.enemyBrain = add<EnemyBrain>(obj("enemyBrain"));
		brain.HQ = type("HQ", "Headquarters", "Stores parts and fuel and makes a little of both. Lose it and you lose.", 150, 100, 30, 30, lens);
		brain.HQ.isHQ = true;
		brain.HQ.storeParts = brain.HQ.storeFuel = 200;
		brain.HQ.prodParts = brain.HQ.prodFuel = 1;
		brain.HQ.cHP = brain.HQ.xHP = 300;
		brain.Parts = type("Parts", "Parts plant", "Makes parts.", 50, 20, 10, 20, lens);
		brain.Parts.prodParts = 3;
		brain.Fuel = type("Fuel", "Fuel plant", "Makes fuel.", 50, 10, 10, 20, lens);
		brain.Fuel.prodFuel = 3;
		brain.SP = type("SP", "Parts store", "Stores parts.", 40, 10, 8, 20, lens);
		brain.SP.storeParts = 200;
		brain.SF = type("SF", "Fuel store", "Stores fuel.", 40, 10, 8, 20, lens);
		brain.SF.storeFuel = 200;
		brain.RL = type("RL", "Rocket silo", "Makes rockets to fire at the opponent.", 80, 60, 15, 20, lens);
		brain.RL.objType = Building.ProdObjTypes.ROCKET;
		brain.RL.storeObjs = 3;
		// A silo built in 15 s and then making one rocket every 20 s holds its first rocket 35 s
		// after placement.
		brain.RL.xProdObjTime = 20;
		brain.AA = type("AA", "AA site", "Makes AA missiles that may intercept rockets within its radius.", 60, 30, 12, 20, lens);
		brain.AA.objType = Building.ProdObjTypes.AA;
		brain.AA.storeObjs = 4;
		brain.AA.hasRadius = true;
		brain.AA.r = 120;

		app.baseUIobj = obj("baseUI");
		app.baseUI = add<BaseUI>(app.baseUIobj);
		(app.baseUI.txtParts, app.baseUI.txtFuel, app.baseUI.txtRockets, app.baseUI.txtLog, app.baseUI.win, app.baseUI.fail) = ui(app.baseUIobj);
		app.enemyUIobj = obj("enemyUI");
		app.enemyUI = add<EnemyUI>(app.enemyUIobj);
		(app.enemyUI.txtParts, app.enemyUI.txtFuel, app.enemyUI.txtRockets, app.enemyUI.txtLog, app.enemyUI.win, app.enemyUI.fail) = ui(app.enemyUIobj);
		// One button per template, keyed by its short name: "btn RL" and "hover RL" look it up
		// here. The buttons are children of baseUI, so hiding that object hides them too.
		foreach (var b in new[] { brain.HQ, brain.Parts, brain.Fuel, brain.SP, brain.SF, brain.RL, brain.AA })
		{
			var o = obj("btn" + b.shrt, app.baseUIobj.transform);
			var btn = buttons[b.shrt] = add<BtnBuilding>(o);
			btn.building = b;
			btn.btnThis = add<Button>(o);
			btn.txtShrt = add<Text>(o);
		}
		events = add<EventSystem>(obj("eventSystem"));

		// The cursor markers start hidden, and the game turns on the ones it needs.
		app.curRadiusHit = obj("curRadiusHit", active: false);
		app.curRadius = obj("curRadius", active: false);
		app.curSelect = obj("curSelect", active: false);
		app.curNorm = obj("curNorm", active: false);
		app.curNo = obj("curNo", active: false);
		app.curOk = obj("curOk", active: false);
		app.explosion = add<Explosion>(obj("explosion", active: false));
		// dmgR is the radius within which a blast does damage; the rocket test expects damage to
		// fall with distance across these 30 units.
		app.explosion.sensorR = 40;
		app.explosion.dmgR = 30;
		app.explosion.hitGFX = obj("hit", app.explosion.transform, active: false);
		app.explosion.missGFX = obj("miss", app.explosion.transform, active: false);
		app.musObj = obj("music");
		app._testSpawn = obj("testSpawn", active: false);
		app.lvlBase = obj("level");
		// Three clouds start at x 0, 300 and 600, at z 400, 650 and 900, and drift along x at 4, 5
		// and 6 per second. Each has an "art" child, so show prints it.
		for (int i = 0; i < 3; i++)
		{
			var cloud = add<Mover>(obj("cloud", app.lvlBase.transform, 300 * i, 60, 400 + 250 * i));
			cloud.speed = new Vector3(4 + i, 0, 0);
			cloud.resetIfMore = new Vector3(1280, 0, 0);
			obj("art", cloud.transform);
		}
		// One frame before the first command lets every active script run Start.
		frames(0);
	}

	static GameObject obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var o = new GameObject(name);
		o.SetActive(active);
		// The parent is set before localPosition, so x, y and z are measured from the parent.
		o.transform.parent = parent;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	static T add<T>(GameObject o) where T : Component, new() => o.AddComponent<T>();

	static void land(string name, float x, float y, float z, float width, float height, float depth)
	{
		var o = obj(name, null, x, y, z);
		o.layer = LayerMask.NameToLayer("Terrain");
		// The box is the land's only collider. With the Terrain layer it is what the map cursor's
		// rays can hit.
		add<BoxCollider>(o).size = new Vector3(width, height, depth);
	}

	// A yaw, pitch and lens rig over the centre of one side's land.
	static CameraController rig(string name, float z, bool active)
	{
		// The yaw object sits over the side's centre, the pitch tilts 45 degrees down, and the
		// lens sits 100 back along the tilted axis. Only the base lens starts active, so it is
		// Camera.current.
		var yaw = obj(name + "Yaw", null, 640, 10, 640 + z);
		var pitch = obj(name + "Pitch", yaw.transform);
		pitch.transform.localRotation = Quaternion.Euler(45, 0, 0);
		var lens = obj(name + "Lens", pitch.transform, 0, 0, -100, active);
		add<Camera>(lens);
		var cam = add<CameraController>(lens);
		(cam.camYaw, cam.camPitch, cam.camLens) = (yaw.transform, pitch.transform, lens.transform);
		// These values span 320 to 960 on x and 320+z to 960+z on z. The panning test stops at x
		// 960 and z 320.
		cam.bounds = new Rect(320, 320 + z, 960, 960 + z);
		cam.minZoom = 20;
		cam.maxZoom = 150;
		return cam;
	}

	static MapCursor cursor(string name, CameraController cam, bool active)
	{
		// bounds.y minus 320 gives back the side's offset, so the base cursor starts at z 640 and
		// the enemy one at z 2640.
		var c = add<MapCursor>(obj(name + "MapCursor", null, 640, 10, 640 + cam.bounds.y - 320));
		c.camOfPick = cam.GetComponent<Camera>();
		c.cursor = obj(name + "Cursor", active: active);
		c.gridObj = obj("grid", c.transform);
		return c;
	}

	// An inactive building template: the Building and its box on the root, then gfx, radius and effect.
	static Building type(string name, string title, string desc, float parts, float fuel, float buildTime, float size, Transform lens)
	{
		var o = obj(name, active: false);
		o.layer = LayerMask.NameToLayer("Building");
		var b = add<Building>(o);
		(b.title, b.desc, b.shrt, b.costParts, b.costFuel, b.xBuildTime, b.isHQ) = (title, desc, name, parts, fuel, buildTime, false);
		var box = add<BoxCollider>(o);
		// The box is size by size/2 by size, and its centre is raised by size/4, so it rests on
		// the object's origin. For size 30 that gives a 30×15×30 box from y 0 to 15.
		box.size = b.gabarits = new Vector3(size, size / 2, size);
		box.center = new Vector3(0, size / 4, 0);
		b.gfx = obj("gfx", o.transform);
		b.gfxNormalObj = obj("normal", b.gfx.transform);
		b.gfxDmgObj = obj("damaged", b.gfx.transform, active: false);
		b.gfxDestroyedObj = obj("destroyed", b.gfx.transform, active: false);
		b.radiusObj = obj("radius", b.gfx.transform, active: false);
		// The icon floats one size above the building. It turns to face the base lens and scales
		// with its distance over 100.
		var icon = obj("icon", b.gfx.transform, 0, size, 0);
		add<LookAt>(icon).target = lens;
		icon.GetComponent<LookAt>().isBillboard = true;
		add<DistSize>(icon).target = lens;
		icon.GetComponent<DistSize>().defaultDistance = 100;
		obj("art", icon.transform);
		b.buildingProcObj = obj("construction", o.transform, active: false);
		return b;
	}

	static (Text, Text, Text, Text, GameObject, GameObject) ui(GameObject o)
	{
		Text text(string name, bool active = true, string value = "")
		{
			var t = add<Text>(obj(name, o.transform, active: active));
			t.text = value;
			return t;
		}
		// The order must match the tuple assignments in the constructor. The win and fail panels
		// start hidden with their fixed texts.
		return (text("parts"), text("fuel"), text("rockets"), text("log"), text("win", false, "You win").gameObject, text("fail", false, "You lose").gameObject);
	}

	void frames(float seconds)
	{
		// Seconds are rounded to whole frames, and at least one frame always runs: 9.8 s gives 196
		// frames, and 0 or 0.01 s gives one.
		for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / dt)); i < n; i++)
			Engine.Frame(dt);
	}

	void press(KeyCode key, float seconds)
	{
		// The key is down for at least one frame and then up for one more, so the game sees both
		// its press and its release.
		Input.held.Add(key);
		frames(seconds);
		Input.held.Remove(key);
		frames(0);
	}

	// One typed command, as the input Unity would get; answers what it prints.
	public string Do(string line)
	{
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float num(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		KeyCode key() => Enum.Parse<KeyCode>(a[1]);
		// A key from the last "hold" stays in Input.held between commands and is let go here. The
		// first frame of this command then reads it as released.
		Input.held.Remove(held);
		try
		{
			switch (a.FirstOrDefault())
			{
				// An empty or blank line runs no frame and prints nothing.
				case null: break;
				case "key": press(key(), 0); break;
				case "hold":
					Input.held.Add(held = key());
					frames(num(2));
					break;
				case "click": press(KeyCode.Mouse0, 0); break;
				case "rclick": press(KeyCode.Mouse1, 0); break;
				case "wait": frames(num(1)); break;
				case "show":
					// The screen is read before this command's own frame, so it shows the state
					// left by the previous command.
					string screen = show();
					frames(0);
					return screen;
				case "mouse":
					Input.mousePosition = new Vector3(num(1), num(2), 0);
					// Pointing at the map clears the UI flag that "btn" and "hover" set; until the
					// next "mouse", the pointer counts as over the UI.
					events.pointerOverUI = false;
					frames(0);
					break;
				case "rotate":
					(Input.axes["mx"], Input.axes["my"]) = (num(1), num(2));
					press(KeyCode.Mouse1, num(3));
					Input.axes.Clear();
					break;
				case "axis":
					Input.axes[a[1]] = num(2);
					frames(num(3));
					Input.axes.Clear();
					break;
				case "btn":
				case "hover":
					var btn = buttons[a[1]];
					events.pointerOverUI = true;
					if (a[0] == "hover")
						btn.pointerEnter();
					else if (btn.btnThis.interactable && btn.gameObject.activeInHierarchy)
						btn.click();
					frames(0);
					break;
				default: return "error: unknown command: " + line + "\n";
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is KeyNotFoundException)
		{
			return "error: cannot read: " + line + "\n";
		}
		return "";
	}

	// The renderer's stand-in: the camera, the texts, the buttons and each art placeholder in view
	// (an object with no component and no child).
	public string show()
	{
		var s = new StringBuilder();
		var cam = Camera.current.transform;
		s.Append($"camera {cam.gameObject.name} at {cam.position} turned {cam.rotation.eulerAngles}\n");
		foreach (var o in Engine.scene.Where(o => o.activeInHierarchy))
		{
			var text = o.GetComponent<Text>();
			var btn = o.GetComponent<BtnBuilding>();
			if (btn)
				s.Append($"button {btn.building.shrt}: {(btn.btnThis.interactable ? "enabled" : "disabled")}\n");
			else if (text)
				s.Append($"{path(o.transform)}: {text.text.TrimEnd().Replace("\n", " | ")}\n");
			// A placeholder is an object whose only component is its Transform and which has no
			// children. A Text object has two components, so it is not printed twice.
			if (o.GetComponents<Component>().Length == 1 && !o.transform.Cast<Transform>().Any())
				s.Append($"{path(o.transform)} at {o.transform.position} size {o.transform.lossyScale}\n");
		}
		return s.ToString();
	}

	/// <summary>
	/// Names are joined from the root down, as in "baseUI/parts".
	/// </summary>
	static string path(Transform t) => t.parent == null ? t.gameObject.name : path(t.parent) + "/" + t.gameObject.name;
}
