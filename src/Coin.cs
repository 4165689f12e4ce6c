/*
 * Attaches a BasicAnimator when created and, only in the editor outside play mode, marks its
 * position with a translucent yellow sphere.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
	void Awake()
	{
		gameObject.AddComponent<BasicAnimator>();
	}
	
	void Start()
	{
		
	}
	
	[ExecuteInEditMode]
	private void OnDrawGizmos()
	{
		if(Application.isPlaying) return;
		
		Gizmos.color = new Color(1f, .85f, 0, .5f);
		Gizmos.DrawSphere(transform.position, .5f);	
	}
}
