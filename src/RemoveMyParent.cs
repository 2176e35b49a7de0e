/*
 * Detaches this object from its parent at start, keeping its world position.
 */
using UnityEngine;

public class RemoveMyParent : MonoBehaviour
{

				void Start ()
				{

								transform.parent = null;
				}
}
