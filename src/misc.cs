using UnityEngine;

/// <summary>
/// Projects the mouse onto the Terrain layer and exposes the hit point, with x and y for the ground
/// plane and h for height.
/// </summary>
public class MapCursor: MonoBehaviour
{
	public Camera camOfPick;
	public Collider mapPlane;	//is still unused?

	public Vector2 bounds;
	public bool	snapToGrid= false;

	public GameObject cursor;
	[HideInInspector]	public float x,y,h;
	[HideInInspector]	public Vector3 point;

	public GameObject gridObj;
	public float	baseCurScale= 0.25f;
	public float	divCurScale= 10;
	public bool		showGrid= true;

	void Update()
	{
		RaycastHit hit;
		// On a miss, the cursor and the point keep the last position on the land.
		if(!Physics.Raycast(camOfPick.ScreenPointToRay(Input.mousePosition), out hit, 1000f, LayerMask.GetMask("Terrain") ))
			hit.point= point;
		point= hit.point;
		x= hit.point.x; y= hit.point.z; h=hit.point.y;

		cursor.transform.position= hit.point;

		{
			// Cursor size grows with camera height. With height 100, divCurScale 10 and base 0.25,
			// the scale is 10.25.
			float k= camOfPick.transform.position.y / divCurScale + baseCurScale;
			cursor.transform.localScale= new Vector3(k,k,k);

			if(Input.GetKeyUp(KeyCode.G))
			{
				showGrid= !showGrid;
			}
			gridObj.SetActive(showGrid);
		}
	}//Update
}//public class MapCursor: MonoBehaviour




/// <summary>
/// Moves the object at constant speed in its own local space and wraps it back along the world axis
/// by the bound value once it passes a bound.
/// </summary>
public class Mover: MonoBehaviour
{
	public Vector3 speed, resetIfLess, resetIfMore;

	void Update()
	{
		transform.Translate(speed*Time.deltaTime);

		// A zero bound vector turns off that wrap. A zero component still takes part in the
		// comparison but shifts by 0.
		if(resetIfLess.magnitude > 0)
		{
			if(transform.position.x < resetIfLess.x)
				transform.Translate(-resetIfLess.x,0,0, Space.World);
			if(transform.position.y < resetIfLess.y)
				transform.Translate(0,-resetIfLess.y,0, Space.World);
			if(transform.position.z < resetIfLess.z)
				transform.Translate(0,0,-resetIfLess.z, Space.World);
		}
		if(resetIfMore.magnitude > 0)
		{
			if(transform.position.x > resetIfMore.x)
				transform.Translate(-resetIfMore.x,0,0, Space.World);
			if(transform.position.y > resetIfMore.y)
				transform.Translate(0,-resetIfMore.y,0, Space.World);
			if(transform.position.z > resetIfMore.z)
				transform.Translate(0,0,-resetIfMore.z, Space.World);
		}
	}//Update
}//public class Mover: MonoBehaviour
