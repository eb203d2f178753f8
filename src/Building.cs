/*
 * Runs one building's life cycle each frame. A construction timer runs first, then items are
 * produced one at a time into a limited store, and the shown model swaps between normal, damaged
 * and destroyed as cHP falls, until the ruin is finally removed. cHP is lowered from outside, and
 * on finishing construction, on dying and on removal the building asks playerStats to recalculate.
 * It also builds the text for the selection log and the shop, and spawns a temporary construction
 * effect through buildAnim.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameApp;
using UnityEngine.UI;

public class Building : MonoBehaviour
{
	public PlayerStats playerStats;
	public GameObject radiusObj;
	public bool hasRadius;
	public GameObject gfx;
	public GameObject buildingProcObj;
	public GameObject gfxNormalObj;
	public GameObject gfxDmgObj;
	public GameObject gfxDestroyedObj;

	public Vector3 gabarits = Vector3.one;
	/// <summary>
	/// Sets the scale of radiusObj, and Explosion also uses it as the distance within which this
	/// building's stored AA missiles can intercept a strike.
	/// </summary>
	public float r = 100;
	public bool isHQ = true;
	public bool isBuilding = true;
	public bool isAlive = true;
	public bool isWorking = true;
	public bool isSeen = true;

	public string title = string.Empty;
	[TextArea]
	public string desc = string.Empty;
	public string shrt = string.Empty;

	public float cHP = 100f;
	public float xHP = 100f;
	public float dHPk = 0.66f;

	public enum ProdObjTypes
	{
		NONE,
		ROCKET,
		AA
	}
	public ProdObjTypes objType;
	public float costFuel;
	public float costParts = 10f;
	public float cBuildTime = 0;
	public float xBuildTime = 10f;
	/// <summary>
	/// Count of finished items in stock. Production stops once it reaches storeObjs, and Explosion
	/// spends one per interception attempt.
	/// </summary>
	public float cObjs = 0;
	public float cProdObjTime = 0;
	public float xProdObjTime = 10f;
	public float prodObjs = 0;
	public float prodParts = 0;
	public float prodFuel = 0;
	public float storeObjs = 0;
	public float storeParts = 0;
	public float storeFuel = 0;

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		if (isBuilding)
		{
			cBuildTime += Time.deltaTime;
			if (cBuildTime > xBuildTime)
			{
				isBuilding = false;
				if (isAlive)
				{
					hideAllGfx();
					gfxNormalObj.SetActive(true);
				}
				playerStats.calcStats();
			}
		}
		if (!isBuilding && isAlive && isWorking && cObjs < storeObjs)
		{
			cProdObjTime += Time.deltaTime;
			if (cProdObjTime > xProdObjTime)
			{
				// Subtracting instead of zeroing keeps the overshoot: with xProdObjTime 10, a
				// frame ending at 10.3 leaves 0.3 toward the next item.
				cProdObjTime -= xProdObjTime;
				cObjs++;
			}
		}
		else
		{
			// Any pause, including a full store, restarts the current item from zero.
			cProdObjTime = 0;
		}
		if (isAlive)
		{
			// With dHPk 0.66 and xHP 100, the damaged model shows below 66 HP. This runs every
			// frame once construction has finished; until then only the build effect shows.
			if (!isBuilding && cHP < xHP * dHPk)
			{
				hideAllGfx();
				gfxDmgObj.SetActive(true);
			}
			else if (!isBuilding)
			{
				hideAllGfx();
				gfxNormalObj.SetActive(true);
			}
			// Only a strictly negative value kills, so a building left at exactly 0 stays alive.
			if (cHP < 0)
			{
				isAlive = false;
				hideAllGfx();
				gfxDestroyedObj.SetActive(true);
				playerStats.calcStats();
			}
			if (hasRadius && (GameApp.self.selectedBuilding == this || GameApp.self.hoveredBuilding == this || Input.GetKey(KeyCode.LeftControl)))
			{
				radiusObj.SetActive(true);
				radiusObj.transform.localScale = new Vector3(r, r, r);
			}
			else
			{
				radiusObj.SetActive(false);

			}
		}
		
		// Explosions keep damaging dead buildings, so the ruin is removed only once cHP drops
		// below minus twice xHP, for example below -200 with xHP 100.
		if (!isAlive && cHP < -xHP * 2)
		{
			playerStats.buildings.Remove(this);
			playerStats.calcStats();
			Destroy(this.gameObject);
		}

		gfx.SetActive(isSeen || playerStats.showHidden);
	}

	public void proceed()
	{

	}

	public void hideAllGfx()
	{
		gfxNormalObj.SetActive(false);
		gfxDmgObj.SetActive(false);
		gfxDestroyedObj.SetActive(false);
	}

	public string getLogDesc()
	{
		// Negative cHP shows as 0, and "\\" prints a single backslash, giving for example "Title
		// 45\100" for cHP 45.7 and xHP 100.
		string titleLine = title + " " + Mathf.FloorToInt(cHP >= 0 ? cHP : 0) + "\\" + Mathf.FloorToInt(xHP) + "\n";
		string descLine = desc + "\n";
		// Progress is floored, so 2.5 of 10 seconds shows 25%.
		string buildingLine = !isBuilding ? string.Empty : "Building: " + Mathf.FloorToInt(cBuildTime / xBuildTime * 100) + "%\n";
		string producingLine = objType == ProdObjTypes.NONE ? string.Empty : "Produce " + getProdName() + ": " + Mathf.FloorToInt(cProdObjTime / xProdObjTime * 100) + "% (" + cObjs + "\\" + storeObjs + ")\n";

		return titleLine + descLine + buildingLine + producingLine;
	}
	public string getLogDescShop()
	{
		string titleLine = title + "\n";
		string descLine = desc + "\n";
		string buildTimeLine = "Building time: " + Mathf.FloorToInt(xBuildTime) + " sec.\n";
		string buildCostLine = "Building cost: " + Mathf.FloorToInt(costParts) + " Parts, " + Mathf.FloorToInt(costFuel) + " Fuel.\n";
		string producingLine = objType == ProdObjTypes.NONE ? string.Empty : "Produce " + getProdName() + ".\n";

		return titleLine + descLine + buildTimeLine + buildCostLine + producingLine;
	}

	public string getProdName()
	{
		string res = string.Empty;
		switch (objType)
		{
			case ProdObjTypes.ROCKET:
				res = "Rockets"; break;
			case ProdObjTypes.AA:
				res = "AA-Missiles"; break;
			default:
				break;
		}
		return res;
	}
	
	public void buildAnim()
	{
		hideAllGfx();
		GameObject newBuildAnim = Instantiate(buildingProcObj, transform.position, transform.rotation);
		newBuildAnim.SetActive(true);
		// The effect lives for xBuildTime seconds, and during that time Update shows neither the
		// normal nor the damaged model, because both need construction to have finished.
		Destroy(newBuildAnim, xBuildTime);
	}

}
