/*
 * Pins the object to its Awake-time world position and rotation, cancelling any movement made
 * earlier in each frame.
 */
using UnityEngine;

public class CompensatePosition : MonoBehaviour {
    private Vector3 startPos;
    private Quaternion startRot;


    void Awake()
    {
        startPos = transform.position;
        startRot = transform.rotation;
    }
    void LateUpdate()
    {
        transform.position = startPos;
        transform.rotation = startRot;
    }
}
