using System.Collections.Generic;
using UnityEngine;
using static GameApp;

public class EnemyBrain : MonoBehaviour
{
	public Building HQ;
	public Building Parts;
	public Building Fuel;
	public Building SP;
	public Building SF;
	public Building RL;
	public Building AA;

	public PlayerStats stats;
	/// <summary>
	/// Fields are assigned in the inspector. Update does nothing yet, so none of them are read
	/// here.
	/// </summary>
	public List<Transform> goodPoints = new List<Transform>();

	// Start is called before the first frame update
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
