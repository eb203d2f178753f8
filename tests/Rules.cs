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
		Assert.Equal((100f, 2f, 1f, 3f, false), (stats.xParts, stats.dFuel, stats.cRockets, stats.xRockets, stats.gameOver));
		stats.buildings[1].isAlive = false;
		stats.calcStats();
		Assert.True(stats.gameOver);
	}
}
