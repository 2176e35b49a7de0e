/*
 * At start, turns the object about its local up axis by 0, 90, 180 or -90 degrees, each equally
 * likely.
 */
using UnityEngine;

public class RandomRoation90Degrees : MonoBehaviour
{
	void Start ()
    {
        int randomNumber = Random.Range( 0, 4 );
        if ( randomNumber == 1 )
           transform.Rotate( Vector3.up, 90 );
        if ( randomNumber == 2 )
            transform.Rotate( Vector3.up, 180 );
        if ( randomNumber == 3 )
            transform.Rotate( Vector3.up, -90 );
    }
}
