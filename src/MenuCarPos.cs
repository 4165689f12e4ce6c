/*
 * Marks a menu car position for a PlayerVehicle model; in the editor, outside play mode, it draws
 * a cube of the transform's scale in classColor.
 */
using UnityEngine;

public class MenuCarPos : MonoBehaviour 
{
  
    public PlayerVehicle.eVehicle vehicleID;
	public Color classColor = new Color(0.0f, 1.0f, 0.0f, 0.50f);
	
	[HideInInspector]
	public Vector3 vehPos      = new Vector3(0, 0, 0);
	
	[HideInInspector]
	public Vector3 vehRotation = new Vector3(0, 0, 0);
	
 
	[ExecuteInEditMode]
	private void OnDrawGizmos()
	{
		if (Application.isPlaying)
			return;
		

		Gizmos.color = classColor;
		Gizmos.DrawCube(transform.position,transform.localScale);
	}  
	
	
} 
