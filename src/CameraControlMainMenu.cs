/*
 * Keeps the camera at a fixed offset of (x, y, z) from the target, reapplied every frame.
 */
using System;
using UnityEngine.UI;


using UnityEngine;

public class CameraControlMainMenu : MonoBehaviour {
	
	public Transform target;
	public float x = 4.6f;
	public float y = 1.3f;
	public float z = -7.5f;
	
	protected void Update ()
	{
		transform.position = target.position + new Vector3(x, y, z);
	}
}
