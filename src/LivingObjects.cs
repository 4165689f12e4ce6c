/*
 * Moves a spawned object sideways along x at movingSpeed in the physics step, and destroys it once
 * the player is more than 50 units past it on z or it leaves the x range -30 to 30.
 */
using UnityEngine;

//this class defines the living object
public class LivingObjects : MonoBehaviour
{
	const int eMinRemoveDistance = 50;
	
	Vector3 _startPos;
	
	[HideInInspector]
	public Vector3 movingDir = new Vector3(1,0,0);
	
	public float movingSpeed = 5.0f;
	
	void Start()
	{
		_startPos = transform.position;
	}
	
	void FixedUpdate()
	{
		if(movingDir.x!=0 && movingSpeed > 0)
		{
			transform.position += new Vector3(movingDir.x*Time.fixedDeltaTime*movingSpeed ,0,0);
			
		}
	}
	
	void Update()
	{
		float playerVehicleDist = Gamelogic.getPlayerVehicle() != null ? Gamelogic.getPlayerVehicle().transform.position.z : -1;
		if(playerVehicleDist!=-1 && playerVehicleDist-eMinRemoveDistance > transform.position.z 
			|| transform.position.x > 30 || transform.position.x < -30)
		{
			DestroyImmediate(gameObject);
			return;
		}
	}
	
}
