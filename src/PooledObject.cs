/*
 * An empty MonoBehaviour that adds nothing to Unity's base component.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
}
