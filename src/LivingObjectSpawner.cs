/*
 * Spawns one living or fixed road object when the player vehicle comes within a set distance
 * behind this spawner on the z axis. Awake rolls spawnChance once to decide whether the spawner is
 * active. While the game is in play, Update waits until the player is close enough, creates the
 * object from Storage under the world transform, and then switches itself off, so each activation
 * yields at most one object.
 */
using UnityEngine;

//this class spawn living objects like pedestrian, ambulance, fire truck...
public class LivingObjectSpawner : MonoBehaviour
{
	const float eMinDistFromCar = 75.0f;
	
	public bool spawnFixObject = false;
	[HideInInspector]
	public bool isEnabled = false;
	
	//spawn chance in percent
	public int spawnChance = 100;
	
	void Awake()
	{
		reset();
	}
	
	public void reset()
	{
		
		// Random.Range(0,100) yields 0 to 99, so spawnChance 30 passes 30 of 100 values; 100
		// always passes, and 0 never does.
		base.enabled = isEnabled = Random.Range(0,100) < spawnChance;  
	}
	
	void Update()
	{
		//disable if already inactive
		if(!isEnabled || !Gamelogic.GM().isIngame())
		{
			base.enabled = false;
			return;
		}
		
		float playerVehicleDist = Gamelogic.getPlayerVehicle() != null ? Gamelogic.getPlayerVehicle().transform.position.z : -1;
		if(playerVehicleDist == -1)
			return;
		
		//determine the spawn distance
		float spawnDist = transform.position.z;
		
		// Fires while the spawner is at most 75 units ahead of the player: spawner z 200 and
		// player z 130 gives 125 <= 130 and 200 > 130, so it spawns.
		if(spawnDist - eMinDistFromCar <= playerVehicleDist && spawnDist > playerVehicleDist)
		{
			generateNextObjects();
			isEnabled = false;
		}
	}
	
	void generateNextObjects()
	{
		
		// Values 0 to 50 pass, 51 of 100, giving side +1 (rotation z 90, moving toward +x); the
		// rest give -1.
		int spawnSide = (Random.Range(0,100) <= 50) ? 1 : -1; 
		
		Vector3 objectRot = new Vector3(-90.0f, 0, (spawnSide==1) ? 90 : -90);
		
		LivingObjects spawnedObject = null;
		
		if(spawnFixObject)
		{
			spawnedObject = Instantiate(
			Storage.Instance.getFixRoadObject(-1));
			objectRot = Vector3.zero;
		}
		else
		{
			spawnedObject = Instantiate(
			Storage.Instance.getLivingObject(-1));
		}
		
		spawnedObject.transform.parent = Gamelogic.Instance.getWorldTransform();
		spawnedObject.transform.position = transform.position;
		if(!spawnFixObject)
			spawnedObject.transform.rotation = Quaternion.Euler(objectRot.x,objectRot.y,objectRot.z);
		else
			spawnedObject.transform.rotation = transform.rotation;
		
		spawnedObject.movingDir = new Vector3(1*spawnSide,0,0);
	}
	
	
	
	public void setEnabled(bool e)
	{
		base.enabled = isEnabled = e;
	}
	
	[ExecuteInEditMode]
	void OnDrawGizmos()
	{
		if(Application.isPlaying)
			return;
		
		Gizmos.color = new Color(0,1,0.5f,0.5f);
		Gizmos.DrawCube(transform.position, transform.localScale);
	}
	
}
