/*
 * Turns the object each frame to face the direction it moved since the previous frame.
 */
using UnityEngine;

public class FollowVelocity : MonoBehaviour 
{
	Vector3 m_LastPos;
	
	void Update () 
	{
		Vector3 curVelocity = transform.position - m_LastPos;
		// When the object has not moved, it keeps its last heading.
		if(curVelocity != Vector3.zero)
		{
			transform.rotation = Quaternion.LookRotation(curVelocity, Vector3.forward);
		}
		m_LastPos = transform.position;
	}
}
