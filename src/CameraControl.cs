/*
 * Each frame, places the camera at the target's position offset by lift upward and by the static
 * distance along z, then turns it toward the target.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour 
{
	static public int distance = -10;
	public Transform target;
	public float lift;
	
	public CameraControl()
	{
		lift = 1.5f;
	}
	void Update () 
	{
		transform.position = target.position + new Vector3(0,lift,distance);
		transform.LookAt (target);
	}
}
