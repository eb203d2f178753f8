/*
 * Resolves one incoming strike the moment it spawns. Nearby AA buildings try to intercept it, and
 * if none succeeds it reveals and damages the buildings around it. In either case it shows a hit
 * or miss effect and then removes itself.
 */
using UnityEngine;
using static GameApp;

public class Explosion : MonoBehaviour
{
	public PlayerStats playerStats;

	public float sensorR = 10;
	public float dmgR = 10;
	public float dmg = 150;
	public GameObject hitGFX;
	public GameObject missGFX;
	public float spawnLifetime = 6;

	// Start is called before the first frame update
	void Start()
    {
		bool fatalHit = true;

		Building curBuilding;
		for (int i = 0, count = playerStats.buildings.Count; i < count; i++)
		{
			curBuilding = playerStats.buildings[i];
			if (curBuilding.isAlive && curBuilding.objType == Building.ProdObjTypes.AA && curBuilding.cObjs > 0)
			{
				if ((transform.position - curBuilding.transform.position).magnitude < curBuilding.r)
				{
					// Each AA building in range spends a missile before rolling. Random.Range with
					// int arguments excludes 99, so 35 of the 99 possible values intercept.
					curBuilding.cObjs--;
					if (Random.Range(0, 99) < 35)
					{
						fatalHit = false;
						break;
					}
				}
			}
		}

		if (fatalHit)
		{
			Collider[] cols = Physics.OverlapSphere(transform.position, sensorR, LayerMask.GetMask("Building"));
			Vector3 diff;
			foreach (Collider col in cols)
			{
				curBuilding = col.GetComponent<Building>();
				diff = transform.position - curBuilding.transform.position;
				// OverlapSphere matches colliders, so a building's centre can still lie beyond
				// sensorR.
				if (diff.magnitude < sensorR)
				{
					curBuilding.isSeen = true;
				}
				if (diff.magnitude < dmgR)
				{
					// Damage falls off linearly with distance: at 5 units with dmgR 10 and dmg 150
					// the building takes 75. Dead buildings are damaged too.
					curBuilding.cHP -= (1- diff.magnitude / dmgR) * dmg;
				}
			}

			GameObject newAnim = Instantiate(hitGFX, transform.position, Quaternion.identity);
			newAnim.SetActive(true);
			Destroy(newAnim, spawnLifetime);
			Destroy(this.gameObject);
		}
		else
		{
			GameObject newAnim = Instantiate(missGFX, transform.position + new Vector3(Random.Range(-10f,10f), Random.Range(10f, 20f), Random.Range(-10f, 10f)), Quaternion.identity);
			newAnim.SetActive(true);
			Destroy(newAnim, spawnLifetime);
			Destroy(this.gameObject);
		}
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
