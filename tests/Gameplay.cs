/*
 * Each test makes a fresh Game, which seeds Random and builds a Scene, then plays command lines
 * through it and checks fields of GameApp, its stats and buildings, or the text that show prints.
 * Some tests write a field directly, such as cHP or cFuel, to reach a state quickly, and then let
 * frames run. Time passes only through commands: Scene.dt is 0.05 s, so "wait 9.8" runs 196 frames
 * and "wait 0" runs one. Engine, Input and GameApp's flags are static, so a new Game resets them
 * before its scene is built. The build spots 600, 640 and 680 along x at z 640 lie on the base
 * land around the HQ at 640, 640.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each thing the player does, played through the commands of play/.
public class Gameplay
{
	[Fact]
	public void firstHqIsBuiltAtOnceWithFullStockAndStartsTheOpponent()
	{
		var g = new Game();
		// With no HQ of yours placed, the opponent still has no buildings after 40 frames.
		g.Do("wait 2");
		Assert.Empty(g.app.enemyStats.buildings);
		Building hq = g.hq();
		Assert.False(hq.isBuilding);
		Assert.Equal((200f, 200f), (g.app.baseStats.cParts, g.app.baseStats.cFuel));
		Assert.True(g.app.enemyStats.buildings[0].isHQ);
	}

	[Fact]
	public void aBuildingIsPaidForAndWorksAfterItsBuildTime()
	{
		var g = new Game();
		g.hq();
		g.Do("btn Parts", g.at(600, 640));
		Assert.True(g.app.curOk.activeSelf);
		Building b = g.build("Parts", 600, 640);
		// The Parts plant costs 50, leaving 150. The range allows for the HQ's +1 per second
		// during the frames of the build command.
		Assert.InRange(g.app.baseStats.cParts, 150, 151);
		Assert.Equal(1, Game.count("construction(Clone)"));
		// Parts takes 10 s to build: at 9.8 s it is still building, and 0.3 s later it is done.
		g.Do("wait 9.8");
		Assert.True(b.isBuilding && !b.gfxNormalObj.activeSelf);
		g.Do("wait 0.3");
		Assert.False(b.isBuilding);
		Assert.True(b.gfxNormalObj.activeSelf);
		// The HQ's 1 part per second plus the plant's 3.
		Assert.Equal(4, g.app.baseStats.dParts);
	}

	[Fact]
	public void hudShowsStockUpToCapacityAndButtonsFollowTheCost()
	{
		var g = new Game();
		Assert.Contains("button HQ: enabled\nbutton Parts: disabled", g.Do("show"));
		g.hq();
		g.build("RL", 600, 640);
		g.build("RL", 680, 640);
		g.Do("wait 4");
		string screen = g.Do("show");
		// Two silos at 80 parts each take 200 down to 40, and about 4 s at +1 adds 4, giving 44.
		Assert.Contains("baseUI/parts: 44/200 (+1)", screen);
		Assert.Contains("enemyUI/fuel: 84/200 (+1)", screen);
		// 44 parts are too few for a silo at 80 but enough for a parts store at 40.
		Assert.Contains("button RL: disabled", screen);
		Assert.Contains("button SP: enabled", screen);
		g.app.baseStats.cParts = 199.9f;
		// 199.9 plus one second of production is capped at the store of 200.
		Assert.Contains("baseUI/parts: 200/200 (+1)", g.Do("wait 1", "show"));
	}

	[Fact]
	public void hoverAndSelectionWriteTheLogAndShowMarkersAndRadius()
	{
		var g = new Game();
		g.hq();
		g.Do("hover RL");
		Assert.Contains("Building cost: 80 Parts, 60 Fuel.", g.app.baseUI.log);
		Building aa = g.build("AA", 680, 640);
		g.Do(g.at(680, 640));
		Assert.StartsWith("AA site 100\\100\n", g.app.baseUI.log);
		Assert.Contains("Building: ", g.app.baseUI.log);
		Assert.True(g.app.curNorm.activeSelf && aa.radiusObj.activeSelf);
		g.Do("click", g.at(640, 700));
		// Clicking the map keeps the AA site selected, so its radius stays shown while the normal
		// cursor hides.
		Assert.True(g.app.curSelect.activeSelf && aa.radiusObj.activeSelf && !g.app.curNorm.activeSelf);
		g.Do("rclick");
		Assert.False(aa.radiusObj.activeSelf);
		// With the selection dropped, holding LeftControl brings the radius back.
		g.Do("hold LeftControl 0.1");
		Assert.True(aa.radiusObj.activeSelf);
	}

	[Fact]
	public void removeRefundsByHpAndIsRefusedWhenFuelIsShort()
	{
		var g = new Game();
		g.hq();
		Building b = g.build("Parts", 600, 640);
		// 11 s is past the plant's 10 s build time; the click then selects it.
		g.Do("wait 11", g.at(600, 640), "click");
		b.cHP = 50;
		g.app.baseStats.cFuel = 1;
		// With 1 fuel, removal is refused and the plant stays.
		g.Do("key Delete");
		Assert.Contains(b, g.app.baseStats.buildings);
		g.app.baseStats.cFuel = 100;
		float parts = g.app.baseStats.cParts;
		g.Do("key Delete");
		Assert.DoesNotContain(b, g.app.baseStats.buildings);
		// With fuel available, removal takes 5 fuel and returns 12.5 parts for the half-damaged
		// plant, and the plant's +3 rate drops out, leaving the HQ's 1.
		Assert.Equal(parts + 12.5f, g.app.baseStats.cParts, 0.5f);
		Assert.Equal(95, g.app.baseStats.cFuel, 0.5f);
		Assert.Equal(1, g.app.baseStats.dParts);
		// Further Deletes spend no more fuel. The plant object is still alive until about 2.5 s
		// later.
		g.Do("key Delete", "click", "key Delete");
		Assert.Equal(95, g.app.baseStats.cFuel, 0.5f);
		Assert.True(b);
		g.Do("wait 2.5");
		Assert.False(b);
	}

	[Fact]
	public void tabSwitchesBetweenTheViews()
	{
		var g = new Game();
		g.Do("key Tab");
		// Tab moves the cloud level to the opponent's side and switches the active lens and
		// cursor.
		Assert.Equal(Scene.enemyShift, g.app.lvlBase.transform.position.z);
		Assert.Same(g.app.enemyCam.GetComponent<Camera>(), Camera.current);
		Assert.True(g.app.enemyCursor.cursor.activeSelf && !g.app.baseCursor.cursor.activeSelf);
		g.Do("key Tab");
		Assert.Equal(0, g.app.lvlBase.transform.position.z);
		Assert.Same(g.app.baseCam.GetComponent<Camera>(), Camera.current);
	}

	[Fact]
	public void aRocketFromASiloDamagesByDistanceAndReveals()
	{
		var g = new Game();
		g.hq();
		Building silo = g.build("RL", 600, 640);
		// Clicking with no rocket stored makes no hit or miss on the opponent's side.
		g.Do("key Tab", "click", "wait 0");
		Assert.Equal(0, Game.count("hit(Clone)", false) + Game.count("miss(Clone)", false));
		// 15 s to build plus 20 s to make one rocket is under 35.5 s.
		g.Do("key Tab", "wait 35.5");
		Assert.Equal(1, silo.cObjs);
		Building target = g.app.enemyStats.buildings[0];
		Assert.False(target.gfx.activeSelf);
		g.Do("key Tab");
		g.look(target.transform.position.x, target.transform.position.z);
		// Aiming 12 units off the target gives (1 - 12/30) × 150 = 90 damage, if the cursor lands
		// exactly there.
		g.Do(g.at(target.transform.position.x + 12, target.transform.position.z), "click", "wait 0");
		Assert.Equal(0, silo.cObjs);
		float d = Vector3.Distance(g.app.enemyCursor.point, target.transform.position);
		Assert.Equal(target.xHP - (1 - d / 30) * 150, target.cHP, 0.1f);
		Assert.True(target.isSeen && target.gfx.activeSelf);
	}

	[Fact]
	public void opponentBuildsPayingDifficultyKAndFiresAtYourBase()
	{
		var g = new Game();
		g.hq();
		g.Do("key Alpha5");
		GameApp.PlayerStats e = g.app.enemyStats;
		for (int n = e.buildings.Count; e.buildings.Count == n;)
		{
			float parts = e.cParts;
			g.Do("wait 0");
			if (e.buildings.Count > n)
				Assert.Equal(Math.Min(parts + e.dParts * Scene.dt, e.xParts) - e.buildings.Last().costParts * 0.4f, e.cParts, 0.01f);
		}
		Explosion shot = null;
		// Up to 1200 frames, or 60 s, are allowed for the opponent's first explosion.
		for (int i = 0; i < 1200 && shot == null; i++)
		{
			g.Do("wait 0");
			shot = Engine.scene.FirstOrDefault(o => o.name == "explosion(Clone)")?.GetComponent<Explosion>();
		}
		Assert.Same(g.app.baseStats, shot.playerStats);
	}

	[Fact]
	public void buildingsProduceUpToTheirStoreAndWreckAtTheirThresholds()
	{
		var g = new Game();
		g.hq();
		Building silo = g.build("RL", 600, 640), plant = g.build("Parts", 680, 640);
		g.Do("wait 35.5");
		Assert.Equal(1, silo.cObjs);
		silo.cObjs = 3;
		// A silo already holding its store of 3 makes no more.
		g.Do("wait 21");
		Assert.Equal(3, silo.cObjs);
		// 60 HP shows the damaged art, -1 the wreck, which ends the plant's production, and -201
		// removes the building.
		plant.cHP = 60;
		g.Do("wait 0");
		Assert.True(plant.gfxDmgObj.activeSelf && !plant.gfxNormalObj.activeSelf);
		plant.cHP = -1;
		g.Do("wait 0");
		Assert.True(plant.gfxDestroyedObj.activeSelf && !plant.isAlive);
		Assert.Equal(1, g.app.baseStats.dParts);
		plant.cHP = -201;
		g.Do("wait 0");
		Assert.DoesNotContain(plant, g.app.baseStats.buildings);
		Assert.False(plant);
	}

	[Theory]
	[InlineData(true, "You lose")]
	[InlineData(false, "You win")]
	public void theSideWithNoLivingHqLoses(bool yours, string panel)
	{
		var g = new Game();
		g.hq();
		// The HQ is selected first, so the test can check that the end of the game clears the
		// selection.
		g.Do(g.at(640, 640), "click", g.at(640, 700));
		(yours ? g.app.baseStats : g.app.enemyStats).buildings[0].cHP = -1;
		string screen = g.Do("wait 0.1", "show");
		Assert.Contains("baseUI/" + (yours ? "fail: " : "win: ") + panel, screen);
		Assert.Contains("enemyUI/" + (yours ? "fail: " : "win: ") + panel, screen);
		Assert.DoesNotContain(": enabled", screen);
		Assert.False(g.app.selectedBuilding || g.app.curSelect.activeSelf);
	}

	[Fact]
	public void settingKeysToggleMusicGuiInvertedYAndGrid()
	{
		var g = new Game();
		// The first round turns music, UI, inverted Y and grid; the second leaves inverted Y set
		// and turns the other three back.
		g.Do("key M", "key U", "key I", "key G");
		Assert.False(g.app.musObj.activeSelf || g.app.baseUIobj.activeSelf || g.app.enemyUIobj.activeSelf || g.app.baseCursor.gridObj.activeSelf);
		Assert.True(GameApp.invertY);
		g.Do("key M", "key U", "key G");
		Assert.True(g.app.musObj.activeSelf && g.app.baseUIobj.activeSelf && g.app.baseCursor.gridObj.activeSelf);
	}

	[Fact]
	public void cameraZoomsPansAndRotatesWithinItsLimits()
	{
		var g = new Game();
		CameraController cam = g.app.baseCam;
		// Zooming in for 2 s reaches minZoom 20. Panning for 1 s at that zoom then moves the yaw
		// from 640 to 655.
		g.Do("axis mz 1 2");
		Assert.Equal(-20, cam.camLens.localPosition.z, 0.01f);
		g.Do("axis Horizontal 1 1");
		Assert.Equal(655, cam.camYaw.position.x, 0.1f);
		g.Do("axis mz -1 2", "axis Horizontal 1 4", "axis Vertical -1 10");
		Assert.Equal(-150, cam.camLens.localPosition.z, 0.01f);
		// Zoomed out to 150, the pans stop at the camera bounds, x 960 and z 320.
		Assert.Equal((960f, 320f), (cam.camYaw.position.x, cam.camYaw.position.z));
		g.Do("rotate 0 -100 0.5");
		Assert.Equal(85, cam.camPitch.rotation.eulerAngles.x, 0.1f);
		g.Do("key I", "rotate 0 -100 0.5");
		// With Y inverted, the same mouse motion turns the pitch the other way, down to 1 degree.
		Assert.Equal(1, cam.camPitch.rotation.eulerAngles.x, 0.1f);
		g.Do("rotate 5 0 0.5");
		Assert.Equal(100, cam.camYaw.rotation.eulerAngles.y, 0.1f);
	}

	[Fact]
	public void mapCursorSitsOnTheLandAndScalesWithCameraHeight()
	{
		var g = new Game();
		g.Do(g.at(700, 740, 20));
		// The hill's box is 20 high and centred at y 10, so its top is at 20, where the cursor
		// lands.
		Assert.Equal((700f, 20f, 740f), (MathF.Round(g.app.baseCursor.point.x), g.app.baseCursor.h, MathF.Round(g.app.baseCursor.y)));
		Assert.Equal(g.app.baseCam.transform.position.y / 10 + 0.25f, g.app.baseCursor.cursor.transform.localScale.x, 0.01f);
		g.Do("rotate 0 100 0.5", "mouse 640 360");
		Vector3 land = g.app.baseCursor.point;
		g.Do("mouse 640 719");
		// With the view pitched up, a point high on the screen misses the land, and the cursor
		// stays at the last land point.
		Assert.Equal(land, g.app.baseCursor.cursor.transform.position);
	}

	[Fact]
	public void cloudsWrapAndIconsFaceTheCameraAtTheirSize()
	{
		var g = new Game();
		Transform[] clouds = g.app.lvlBase.transform.Cast<Transform>().ToArray();
		// The clouds just below and just past 1280 both end up near x 0 after 1 s, one of them
		// turned 90 degrees.
		clouds[0].localPosition = new Vector3(1279, 60, 400);
		clouds[1].localPosition = new Vector3(1281, 60, 400);
		clouds[1].localRotation = Quaternion.Euler(0, 90, 0);
		g.Do("wait 1");
		Assert.InRange(clouds[0].position.x, 0, 10);
		Assert.InRange(clouds[1].position.x, 0, 10);
		Transform icon = g.hq().gfx.transform.Cast<Transform>().Last(), lens = g.app.baseCam.transform;
		g.Do("rotate 5 0 0.5", "axis mz -1 1");
		Assert.Equal(Quaternion.LookRotation(lens.position - icon.position).eulerAngles.y, icon.rotation.eulerAngles.y, 0.5f);
		// The icon stays upright: its forward axis has no height part.
		Assert.Equal(0, (icon.rotation * new Vector3(0, 0, 1)).y, 0.01f);
		// The icon's scale is its distance to the lens over the default distance of 100.
		Assert.Equal(Vector3.Distance(icon.position, lens.position) / 100, icon.localScale.x, 0.01f);
	}

	[Fact]
	public void debugKeysWorkOnlyWhileDebuging()
	{
		var g = new Game();
		Building hq = g.hq(), hidden = g.app.enemyStats.buildings[0];
		var log = new StringWriter();
		// Debug.Log writes to the console, so redirecting the console captures the debug line.
		Console.SetOut(log);
		foreach (bool debug in new[] { false, true })
		{
			GameApp.isDebuging = debug;
			// The same keys do nothing with debugging off. With it on they spawn a testSpawn copy,
			// log a line, take the HQ from 300 to 150 HP, and, with K held, show the hidden
			// opponent HQ.
			g.Do(g.at(640, 640), "key J", "key H", "key N", "wait 0");
			Assert.Equal(debug, Game.count("testSpawn(Clone)") == 1);
			Assert.Equal(debug, log.ToString().Contains("1, True, [False,True, True]"));
			Assert.Equal(debug ? 150 : 300, hq.cHP, 0.1f);
			g.Do("hold K 0.1");
			Assert.Equal(debug, hidden.gfx.activeSelf);
		}
	}
}
