/*
 * xUnit tests that drive the game through scripted input and check its rules: stat totals, refused
 * placements, right-click cancelling and an AA site firing missiles. Parallel runs are disabled
 * because the tests share static state such as Engine and GameApp.isDebuging.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Rules
{
	[Fact]
	public void statsCountOnlyFinishedLivingBuildings()
	{
		Engine.Reset();
		var stats = new GameApp.PlayerStats { isHQbuild = true };
		void add(bool isBuilding, bool isAlive, bool isHQ)
		{
			var b = new GameObject("b").AddComponent<Building>();
			(b.isBuilding, b.isAlive, b.isHQ) = (isBuilding, isAlive, isHQ);
			(b.storeParts, b.prodFuel, b.objType, b.storeObjs, b.cObjs) = (100, 2, Building.ProdObjTypes.ROCKET, 3, 1);
			stats.buildings.Add(b);
		}
		add(false, true, false);
		add(true, true, true);
		stats.calcStats();
		// Both buildings carry the same values, yet the totals equal one building's values, so
		// only one of the two is counted.
		Assert.Equal((100f, 2f, 1f, 3f, false), (stats.xParts, stats.dFuel, stats.cRockets, stats.xRockets, stats.gameOver));
		stats.buildings[1].isAlive = false;
		stats.calcStats();
		Assert.True(stats.gameOver);
	}

	[Fact]
	public void placementIsRefusedOnShortPartsLowLandBuildingsAndSlopes()
	{
		var g = new Game();
		g.hq();
		// Of the three placement clicks, the base ends up with only two new buildings, so the last
		// click is refused.
		g.Do("btn RL", g.at(600, 640), "click", g.at(680, 640), "click", g.at(640, 690), "click");
		Assert.Equal(3, g.app.baseStats.buildings.Count);
		Assert.True(g.app.curNo.activeSelf);
		g.Do("rclick", "btn SP", g.at(640, 690));
		Assert.True(g.app.curOk.activeSelf);
		// Each of these spots is refused, and moving on to the next position makes the cursor
		// accept again.
		foreach (string at in new[] { g.at(640, 640), g.at(690, 740, 15) })
		{
			g.Do(at);
			Assert.True(g.app.curNo.activeSelf);
			g.Do(g.at(740, 760, 20));
			Assert.True(g.app.curOk.activeSelf);
		}
		g.look(640, 960);
		g.Do(g.at(640, 1100, 0), "click");
		Assert.True(g.app.curNo.activeSelf);
		Assert.Equal(3, g.app.baseStats.buildings.Count);
	}

	[Fact]
	public void onlyAShortRightClickCancelsPlacementAndSelection()
	{
		var g = new Game();
		Building hq = g.hq();
		g.Do("btn Parts", "rotate 1 0 0.2");
		Assert.NotNull(g.app.buildingToBuild);
		g.Do("rclick", g.at(640, 640), "click", "rotate 1 0 0.2");
		Assert.Same(hq, g.app.selectedBuilding);
		// This right-click is not followed by a rotate, and it clears both the selection and the
		// pending build.
		g.Do("rclick");
		Assert.Null(g.app.selectedBuilding);
		Assert.Null(g.app.buildingToBuild);
	}

	[Fact]
	public void anAaSiteInRangeSpendsMissilesAndMayIntercept()
	{
		var g = new Game(3);
		Building hq = g.hq(), aa = g.build("AA", 680, 640);
		g.Do("wait 32.2", g.at(640, 640));
		Assert.Equal(2, aa.cObjs);
		GameApp.isDebuging = true;
		g.Do("key N", "wait 0");
		// One more missile is spent, and exactly one missile clone exists in the scene.
		Assert.Equal((1f, 300f, 1), (aa.cObjs, hq.cHP, Game.count("miss(Clone)")));
	}
}
