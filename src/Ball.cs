/*
 * Applies torque of 70 about the object's local right axis every physics step.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{

	void FixedUpdate()
	{
			rigidbody.AddTorque (transform.right * 70);
	}

}
