/*
 * Runs a two-sided base-building game each frame: Update checks the game-over flags, lets Tab swap
 * between the player's base view and the enemy view, sends input to baseCtrlUpdate or
 * enemyCtrlUpdate, then always advances both sides through baseUpdate and enemyUpdate. Each side's
 * economy lives in a PlayerStats holding its building list, stock, caps and production rates.
 * Player placement, selection, demolition and rocket strikes, and the enemy's random building and
 * strikes, all change those stats and then call calcStats. Cursor marker objects are switched off
 * by hideAllCursors and re-shown as needed by the control methods.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class GameApp : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start to this instance, so it is null until that Start has run.
	/// </summary>
	public static GameApp self;
	/// <summary>
	/// Gates the J, K, H and N debug keys; nothing in this class changes it.
	/// </summary>
	public static bool isDebuging= false;
	public static bool invertY= false;

	/// <summary>
	/// Share of its building cost the enemy pays (see enemyUpdate); keys 1-8 set it from 1 down to
	/// 0.1, and the default equals key 3.
	/// </summary>
	public float difficultyK= 0.6f;

	public GameObject _testSpawn;

	public EnemyBrain enemyBrain;

	// level:
	public GameObject lvlBase;
	/// <summary>
	/// Z offset applied to lvlBase while the enemy view is shown, and added to the z range where
	/// the enemy places buildings.
	/// </summary>
	public float enemyShift;

	public bool onBase;
	public CameraController baseCam,enemyCam;
	public MapCursor baseCursor,enemyCursor;

	public GameObject baseUIobj,enemyUIobj;

	public bool hideGUI= false;
	public GameObject musObj;
	public bool muteMus= false;

	public BaseUI baseUI;
	public EnemyUI enemyUI;

	/// <summary>
	/// Marker objects for strike point, build radius, selection, hover, and invalid and valid
	/// placement previews.
	/// </summary>
	public GameObject curRadiusHit,curRadius, curSelect,curNorm,curNo,curOk;
	public Explosion explosion;


	//game-play
	public Building buildingToBuild;
	public Building hoveredBuilding;
	public Building selectedBuilding;

	/// <summary>
	/// Largest allowed height gap between any footprint corner and the average of the four corners.
	/// </summary>
	public float slopeStipness= 2f;



	public PlayerStats baseStats= new PlayerStats();
	public PlayerStats enemyStats= new PlayerStats();



	void Start ()
	{
		self= this;
		// The brain gets the same stats object that enemyUpdate spends from and builds into.
		enemyBrain.stats= enemyStats;
	}
	
	void Update ()
	{
		// Checked every frame, so the fail or win screens and cleared cursors are re-applied each
		// frame once a side's gameOver is set.
		if(baseStats.gameOver)
		{
			baseUI.showFail();
			enemyUI.showFail();
			hideAllCursors ();
			selectedBuilding=null;
			hoveredBuilding=null;
		}
		if(enemyStats.gameOver)
		{
			baseUI.showWin();
			enemyUI.showWin();
			hideAllCursors ();
			selectedBuilding=null;
			hoveredBuilding=null;
		}
		//hotkeys
		if(Input.GetKeyUp(KeyCode.Tab)) 
		{
			// Tab flips the view: lvlBase moves to z 0 or z enemyShift and only the matching
			// camera and cursor stay active.
			onBase= !onBase;

			if (onBase)
				lvlBase.transform.position= new Vector3(0,0,0);
			else
				lvlBase.transform.position= new Vector3(0,0,enemyShift);

			//enable-disable cameras
			baseCam.gameObject.SetActive(onBase);
			baseCursor.cursor.SetActive(onBase);
			enemyCam.gameObject.SetActive(!onBase);
			enemyCursor.cursor.SetActive(!onBase);
		}
		if(onBase)
			baseCtrlUpdate();
		else
			enemyCtrlUpdate();
		// Both economies and the enemy logic advance every frame whichever view is active.
		baseUpdate();
		enemyUpdate();


		//settings

		//1..9
		if(Input.GetKeyUp(KeyCode.Alpha1)) {	difficultyK= 1f;	}
		if(Input.GetKeyUp(KeyCode.Alpha2)) {	difficultyK= 0.8f;	}
		if(Input.GetKeyUp(KeyCode.Alpha3)) {	difficultyK= 0.6f;	}
		if(Input.GetKeyUp(KeyCode.Alpha4)) {	difficultyK= 0.5f;	}
		if(Input.GetKeyUp(KeyCode.Alpha5)) {	difficultyK= 0.4f;	}
		if(Input.GetKeyUp(KeyCode.Alpha6)) {	difficultyK= 0.3f;	}
		if(Input.GetKeyUp(KeyCode.Alpha7)) {	difficultyK= 0.2f;	}
		if(Input.GetKeyUp(KeyCode.Alpha8)) {	difficultyK= 0.1f;	}
		if(Input.GetKeyUp(KeyCode.M)) 
		{
			muteMus= !muteMus;
			musObj.SetActive(!muteMus);
		}
		if(Input.GetKeyUp(KeyCode.U)) {	
			hideGUI= !hideGUI;
			baseUIobj.SetActive(!hideGUI);
			enemyUIobj.SetActive(!hideGUI);
		}
		if(Input.GetKeyUp(KeyCode.I)) {	invertY=!invertY;		}

		//debug
		if(Input.GetKeyUp(KeyCode.J) && isDebuging)
		{
			if(onBase)
				Instantiate (_testSpawn, baseCursor.point, Quaternion.identity).SetActive (true);
			else
				Instantiate (_testSpawn, enemyCursor.point, Quaternion.identity).SetActive (true);
		}
		//reveal enemy buildings
		if(Input.GetKey(KeyCode.K) && isDebuging)
		{
			// showHidden is true only while K is held in debug mode and is reset on every other
			// frame.
			enemyStats.showHidden= true;
		}
		else	{
			enemyStats.showHidden=false;
		}

		if(Input.GetKeyUp(KeyCode.H) && isDebuging)
		{
			// Prints the building count and whether the first player building currently counts in
			// calcStats.
			Building b= baseStats.buildings[0];
			Debug.Log(baseStats.buildings.Count+", "+
			          (!b.isBuilding && b.isAlive && b.isWorking) +", ["+ b.isBuilding+","+ b.isAlive+", "+ b.isWorking +"]"
			);
		}
	}//Update

	void baseCtrlUpdate()
	{
		// Right-button release clears the pending build and the selection only while
		// baseCam.rotTimer is below 0.16.
		if(Input.GetMouseButtonUp(1) && baseCam.rotTimer < 0.16f)
		{
			buildingToBuild= null;
			selectedBuilding= null;
		}

		//debug
		if(Input.GetKeyUp(KeyCode.N) && isDebuging)
		{
			GameObject expl= Instantiate (explosion.gameObject, baseCursor.point, Quaternion.identity);
			expl.SetActive(true);

			expl.GetComponent<Explosion>().playerStats= baseStats;
		}

		if(buildingToBuild != null)
		{
			float slopeD= 0f;
			// Each check runs only if the previous one passed, so can ends false at the first
			// failure.
			bool can= true;
			//can build?
			if(can)
				can= 	(buildingToBuild.costParts <= baseStats.cParts && buildingToBuild.costFuel <= baseStats.cFuel) 
						|| (buildingToBuild.isHQ && baseStats.isHQbuild==false);
			//can not overlap other building
			if(can)
			{
				// Needs cursor height above 2 and no Building collider in a box whose half extents
				// are half the gabarits.
				can= (baseCursor.h >2f) && !Physics.CheckBox(baseCursor.point, buildingToBuild.gabarits*0.5f, Quaternion.identity, LayerMask.GetMask("Building"));
			}
			//check on plane
			if(can)
			{
				// Casts down from 100 above each footprint corner, reaching 200 units, onto
				// Terrain.
				RaycastHit h1,h2,h3,h4;
				Physics.Raycast(new Ray(
					baseCursor.point 
					+ new Vector3(-buildingToBuild.gabarits.x*0.5f, 0f, -buildingToBuild.gabarits.z*0.5f)
					+ Vector3.up*100, Vector3.down), out h1,200f,LayerMask.GetMask("Terrain"));
				Physics.Raycast(new Ray(
					baseCursor.point 
					+ new Vector3(buildingToBuild.gabarits.x*0.5f, 0f, -buildingToBuild.gabarits.z*0.5f)
					+ Vector3.up*100, Vector3.down), out h2,200f,LayerMask.GetMask("Terrain"));
				Physics.Raycast(new Ray(
					baseCursor.point 
					+ new Vector3(buildingToBuild.gabarits.x*0.5f, 0f, buildingToBuild.gabarits.z*0.5f)
					+ Vector3.up*100, Vector3.down), out h3,200f,LayerMask.GetMask("Terrain"));
				Physics.Raycast(new Ray(
					baseCursor.point 
					+ new Vector3(-buildingToBuild.gabarits.x*0.5f, 0f, buildingToBuild.gabarits.z*0.5f)
					+ Vector3.up*100, Vector3.down), out h4,200f,LayerMask.GetMask("Terrain"));

				float avH= (h1.point.y + h2.point.y +h3.point.y +h4.point.y) *0.25f;

				// Example: corner heights 10, 10, 11, 13 give avH 11 and gaps 1, 1, 0, 2; with
				// slopeStipness 2 the last gap fails because the test is strict.
				can= Mathf.Abs( (avH-h1.point.y) ) < slopeStipness &&
					Mathf.Abs( (avH-h2.point.y) ) < slopeStipness &&
					Mathf.Abs( (avH-h3.point.y) ) < slopeStipness &&
					Mathf.Abs( (avH-h4.point.y) ) < slopeStipness;
				// Raises the preview and the placed building by the highest corner's excess over
				// the average, 2 in the example above.
				slopeD= Mathf.Max(h1.point.y,h2.point.y,h3.point.y,h4.point.y) - avH;
			}

			hideAllCursors();
			if(can)
			{
				curOk.SetActive(true);
				curOk.transform.position= baseCursor.point+ Vector3.up*slopeD;
				curOk.transform.localScale= buildingToBuild.gabarits;
			}
			else
			{
				curNo.SetActive(true);
				curNo.transform.position= baseCursor.point+ Vector3.up*slopeD;
				curNo.transform.localScale= buildingToBuild.gabarits;
			}
			//show radii
			if(buildingToBuild.hasRadius)
			{
				curRadius.SetActive(true);
				curRadius.transform.position= baseCursor.point+ Vector3.up*slopeD;
				curRadius.transform.localScale= Vector3.one*buildingToBuild.r;
			}

			if(Input.GetMouseButtonUp(0) && !isMouseOverUI())
			{
				if(can)
				{
					GameObject bo= Instantiate (buildingToBuild.gameObject, baseCursor.point+ Vector3.up*slopeD, Quaternion.identity);
					Building b= bo.GetComponent<Building>();
					b.playerStats= baseStats;
					baseStats.buildings.Add(b);
					bo.SetActive(true);

					baseStats.cParts-= buildingToBuild.costParts;
					baseStats.cFuel-= buildingToBuild.costFuel;

					if(buildingToBuild.isHQ)
					{
						if(!baseStats.isHQbuild)
						{
							// Setting cBuildTime to xBuildTime and clearing isBuilding makes the
							// first HQ count at once in calcStats.
							b.cBuildTime= b.xBuildTime;	//instantly build
							b.isBuilding= false;

							b.hideAllGfx();
							b.gfxNormalObj.SetActive(true);

							baseStats.isHQbuild=true;
							baseStats.calcStats();
							baseStats.cParts= baseStats.xParts;
							baseStats.cFuel= baseStats.xFuel;
						}
						else
						{
							b.buildAnim();
							baseStats.calcStats();
						}
					}
					else
					{
						// buildAnim and calcStats run for a non-HQ building only once an HQ has
						// been placed.
						if(baseStats.isHQbuild)
						{
							b.buildAnim();
							baseStats.calcStats();
						}
					}
				}//can
			}
		}//	if(buildingToBuild != null)
		else
		{
			//find building under cursor
			RaycastHit h;
			// With no building chosen for placement, the cursor instead picks buildings by a ray
			// from baseCam.
			bool pick= Physics.Raycast(
				baseCam.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition), 
				out h, 200f, LayerMask.GetMask("Building"));

			hideAllCursors();
			hoveredBuilding= null;
			if(pick)
			{
				curNorm.SetActive(true);
				curNorm.transform.position= h.transform.position;
				curNorm.transform.localScale= h.transform.GetComponent<Building>().gabarits;
				hoveredBuilding= h.transform.GetComponent<Building>();

				if(Input.GetMouseButtonUp(0))
					selectedBuilding= h.transform.GetComponent<Building>();
			}
			else	{
				curNorm.SetActive(false);
			}
			if(selectedBuilding!= null)
			{
				curSelect.SetActive(true);
				curSelect.transform.position= selectedBuilding.transform.position;
				curSelect.transform.localScale= selectedBuilding.gabarits;
			}


			//show desc log only on objects
			if(!isMouseOverUI())
			{
				// The hovered building's description wins over the selected one; over UI the log
				// is left unchanged.
				if(hoveredBuilding)
				{
					baseUI.log= hoveredBuilding.getLogDesc();
				}
				else	if(selectedBuilding)
						{
							baseUI.log= selectedBuilding.getLogDesc();
						}
			}


			//destroy building
			if(Input.GetKeyUp(KeyCode.Delete) && selectedBuilding!=null && baseStats.buildings.Contains(selectedBuilding))
			{
				// Example: cHP 50 of xHP 100 gives hp 0.5; with xBuildTime 20, costFuel 40,
				// costParts 60 removal takes 5 seconds, needs and spends 10 fuel and refunds 15
				// parts.
				float hp= selectedBuilding.cHP/selectedBuilding.xHP;
				float timeToDest= selectedBuilding.xBuildTime*0.5f *hp;
				if(baseStats.cFuel >= selectedBuilding.costFuel*0.5f * hp)
				{
					baseStats.cParts+= selectedBuilding.costParts*0.5f * hp;
					baseStats.cFuel-= selectedBuilding.costFuel*0.5f * hp;

					//tow truck
					GameObject bp= Instantiate (selectedBuilding.buildingProcObj, selectedBuilding.transform.position, Quaternion.identity);
					bp.SetActive(true);
					Destroy(bp, timeToDest);

					// Removed from the list and marked dead at once so calcStats stops counting it
					// while the object lingers for timeToDest.
					baseStats.buildings.Remove(selectedBuilding);
					selectedBuilding.isAlive= false;
					Destroy(selectedBuilding.gameObject, timeToDest);
					selectedBuilding= null;
					baseStats.calcStats();
				}
			}
		}//	if(buildingToBuild == null)
	}//baseCtrlUpdate

	void baseUpdate()
	{
		baseStats.update();
		// Both UIs show the player's stock as floored current/cap (+rate); 12.7, 50 and 1.5 show
		// as "12/50 (+1)".
		enemyUI.parts= baseUI.parts= 
			Mathf.FloorToInt(baseStats.cParts)+"/"+Mathf.FloorToInt(baseStats.xParts)+
				" (+"+Mathf.FloorToInt(baseStats.dParts)+")";
		enemyUI.fuel= baseUI.fuel= 
			Mathf.FloorToInt(baseStats.cFuel)+"/"+Mathf.FloorToInt(baseStats.xFuel)+
				" (+"+Mathf.FloorToInt(baseStats.dFuel)+")";
		enemyUI.rockets= baseUI.rockets= 
			Mathf.FloorToInt(baseStats.cRockets)+"/"+Mathf.FloorToInt(baseStats.xRockets);
	}//baseUpdate()

	void enemyCtrlUpdate()
	{
		// Shows the strike marker at the enemy-view cursor while the enemy view is active.
		curRadiusHit.SetActive(true);
		curRadiusHit.transform.position= enemyCursor.point;
		if(Input.GetMouseButtonUp(0) && !isMouseOverUI() && (baseStats.cRockets > 0))
		{
			//have to take object from available silos
			int n= baseStats.buildings.Count, i=0;
			Building bild;
			for(;i < n; i++)
			{
				bild= baseStats.buildings [i];
				if(bild.objType == Building.ProdObjTypes.ROCKET && bild.cObjs >0)
				{
					bild.cObjs--;
					break;
				}
			}
			baseStats.calcStats();

			GameObject expl= Instantiate (explosion.gameObject, enemyCursor.point, Quaternion.identity);
			expl.SetActive(true);

			// The explosion is given the side it lands on.
			expl.GetComponent<Explosion>().playerStats= enemyStats;
		}
	}//enemyCtrlUpdate

	void enemyUpdate()
	{
		enemyStats.update();
		// The enemy stays idle until the player has placed an HQ, though its economy still
		// updates.
		if(!baseStats.isHQbuild)
			return;

		//brain!
		//	get rand position
		Vector3 spawnPos= new Vector3( 
				Random.Range(320f,960f),
				50, 
				Random.Range(320 +enemyShift,960 +enemyShift));
		RaycastHit h;
		// Random point with x 320-960 and z 320-960 plus enemyShift, cast down from height 50 onto
		// Terrain; it must land above height 2.
		bool can= Physics.Raycast(new Ray(spawnPos, Vector3.down), out h, 200f, LayerMask.GetMask("Terrain"));
		if(can)
			can= h.point.y > 2;
		// The enemy's first HQ is placed instantly at the first valid random point and fills its
		// stock to the new caps.
		if(!enemyStats.isHQbuild)
		{
			if(can)
			{
					//can build!
					GameObject bo= Instantiate (enemyBrain.HQ.gameObject, h.point, Quaternion.identity);
					Building b= bo.GetComponent<Building>();
					b.playerStats= enemyStats;
					enemyStats.buildings.Add(b);
					bo.SetActive(true);

					b.cBuildTime= b.xBuildTime;	//instantly build
					b.isBuilding= false;
					b.isSeen= false;
					enemyStats.isHQbuild=true;

					b.hideAllGfx();
					b.gfxNormalObj.SetActive(true);

					enemyStats.calcStats();
					enemyStats.cParts= enemyStats.xParts;
					enemyStats.cFuel= enemyStats.xFuel;
			}
		}

		//random type
		Building t= null;
		// One frame in five picks a type, uniformly from seven, so each type is tried in about one
		// frame in 35.
		int rand= Random.Range(0, 5);
		if(rand == 0)
		{
			rand= Random.Range(0,7);
			switch(rand )
			{
				case 0:
					t= enemyBrain.HQ;
					break;
				case 1:
					t= enemyBrain.Parts;
					break;
				case 2:
					t= enemyBrain.Fuel;
					break;
				case 3:
					t= enemyBrain.SP;
					break;
				case 4:
					t= enemyBrain.SF;
					break;
				case 5:
					t= enemyBrain.RL;
					break;
				case 6:
					t= enemyBrain.AA;
					break;
			}
		}

		if(can)
		{
			// Affordability is checked against the full cost with strict comparisons, and fails
			// when no type was picked.
			can=( ( t!= null) && ( t.costParts<enemyStats.cParts && t.costFuel<enemyStats.cFuel ) );
		}

		if(can)
		{
			//can build!
			GameObject bo= Instantiate (t.gameObject, h.point, Quaternion.identity);
			Building b= bo.GetComponent<Building>();
			b.playerStats= enemyStats;
			enemyStats.buildings.Add(b);
			bo.SetActive(true);

			b.isSeen= false;
			b.buildAnim();

			// Example: costParts 100 with difficultyK 0.6 charges 60 parts, though 100 had to be
			// available.
			enemyStats.cParts-= b.costParts*difficultyK;
			enemyStats.cFuel-= b.costFuel*difficultyK;
			enemyStats.calcStats();
		}

		//explode logic  on base:
		spawnPos= new Vector3( 
			Random.Range(320f,960f),
			50, 
			Random.Range(320f,960f));
		can= Physics.Raycast(new Ray(spawnPos, Vector3.down), out h, 200f, LayerMask.GetMask("Terrain"));
		if(can)
			can= h.point.y > 2;
		if(can && enemyStats.cRockets > 0)
		{
			//have to take object from enemy sila:
			int n= enemyStats.buildings.Count, i=0;
			Building bild;
			for(;i < n; i++)
			{
				bild= enemyStats.buildings [i];
				if(bild.objType == Building.ProdObjTypes.ROCKET && bild.cObjs >0)
				{
					bild.cObjs--;
					break;
				}
			}
			enemyStats.calcStats();

			GameObject expl= Instantiate (explosion.gameObject, h.point, Quaternion.identity);
			expl.SetActive(true);

			expl.GetComponent<Explosion>().playerStats= baseStats;
		}
	}//enemyUpdate

	bool isMouseOverUI() {
		return EventSystem.current.IsPointerOverGameObject();
	}  

	void hideAllCursors()
	{
		curRadiusHit.SetActive(false);
		curRadius.SetActive(false);
		curSelect.SetActive(false);
		curNorm.SetActive(false);
		curNo.SetActive(false);
		curOk.SetActive(false);
	}//hideAllCursors

	/// <summary>
	/// Economy of one side: building list, accumulated stock with caps and per-second rates, rocket
	/// counts and HQ state.
	/// </summary>
	public class PlayerStats
	{
		/// <summary>
		/// Set once an HQ has been placed and never cleared in this file; hasHQ is recomputed to
		/// say whether a living HQ remains.
		/// </summary>
		public bool isHQbuild= false;
		public bool hasHQ= false;
		public bool gameOver= false;

		public bool showHidden= false;

		public float cParts,xParts,dParts;
		public float cFuel,xFuel,dFuel;
		public float cRockets,xRockets;

		public List<Building> buildings= new List<Building>();

		public void calcStats()
		{
			Building b;
			int n= buildings.Count;

			// Caps, rates and rocket counts are rebuilt from scratch each call; cParts and cFuel
			// are not touched here.
			hasHQ=false;
			xParts=0; dParts=0;
			xFuel=0; dFuel=0;
			cRockets=0; xRockets= 0;	//Rockets only available
			for(int i=0; i < n; i++)
			{
				b= buildings[i];

				// A living HQ counts even while still under construction.
				if(b.isAlive)
					hasHQ |= b.isHQ;

				// Only finished, alive and working buildings add storage, production and rockets.
				if( !b.isBuilding &&  b.isAlive && b.isWorking)
				{
					xParts+= b.storeParts; 	dParts+= b.prodParts;
					xFuel+= b.storeFuel; 	dFuel+= b.prodFuel;
					if(b.objType==Building.ProdObjTypes.ROCKET)
					{
						xRockets+= b.storeObjs;	cRockets+= b.cObjs;
					}
				}
			}//for(int i=0; i < n; i++)
			// The game is lost once an HQ was placed but none is alive.
			gameOver= isHQbuild && (!hasHQ);
		}//calcStats

		public void update()
		{
			// Before any HQ is placed, caps and rates are not recomputed here.
			if(isHQbuild)
					calcStats();

			// Example: dParts 2 at deltaTime 0.02 adds 0.04 per frame, 2 per second, clipped to
			// xParts; there is no lower bound.
			cParts+= dParts * Time.deltaTime;
			if(cParts>xParts)
				cParts=xParts;
			cFuel+= dFuel * Time.deltaTime;
			if(cFuel>xFuel)
				cFuel=xFuel;
		}//public void update()

	}//public class PlayerStats
}
