/*
 * Pressing J scatters one instance of the turhaKuva prefab per sprite in turhatKuvat around the
 * main camera, each showing its sprite and parented to this object. Each axis of an offset gets a
 * magnitude between range/2 and range and a random sign, then is pushed out to at least
 * minDistance (z twice that).
 */
using UnityEngine;

public class Jekku1 : MonoBehaviour {
    [SerializeField]
    public Sprite[] turhatKuvat;
    [SerializeField]
    public GameObject turhaKuva;
    [SerializeField]
    public float range = 160f;
    [SerializeField]
    public float minDistance = 70f;

    void ScatterSprites () {
        // Needs an active object tagged MainCamera; only its position is used.
        Transform cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;

        foreach (Sprite sprite in turhatKuvat)
        {
            Vector3 spawnPosition = cameraTransform.position;

            Vector3 coordinates = Vector3.zero;
            coordinates.x = Random.Range(range/2, range);
            coordinates.y = Random.Range(range/2, range);
            coordinates.z = Random.Range(range/2, range);

            // The integer overload returns 0 or 1, so each axis flips sign with even odds.
            if (Random.Range(0, 2) >= 1)
            {
                coordinates.x = -coordinates.x;
            }
            if (Random.Range(0, 2) >= 1)
            {
                coordinates.y = -coordinates.y;
            }
            if (Random.Range(0, 2) >= 1)
            {
                coordinates.z = -coordinates.z;
            }
            if (coordinates.x < 0)
            {
                // Values closer than minDistance are pushed out to minDistance on their own side.
                // Z uses twice the distance. With the defaults, range/2 = 80 is already above 70,
                // so only z (140) can be clamped.
                if (coordinates.x > -minDistance)
                {
                    coordinates.x = -minDistance;
                }
            } else if (coordinates.x >= 0)
            {
                if (coordinates.x < minDistance)
                {
                    coordinates.x = minDistance;
                }
            }
            if (coordinates.y < 0)
            {
                if (coordinates.y > -minDistance)
                {
                    coordinates.y = -minDistance;
                }
            } else if (coordinates.y >= 0)
            {
                if (coordinates.y < minDistance)
                {
                    coordinates.y = minDistance;
                }
            }
            // With the defaults, z = -100 becomes -140 and z = 150 stays 150.
            if (coordinates.z < 0)
            {
                if (coordinates.z > -minDistance * 2)
                {
                    coordinates.z = -minDistance * 2;
                }
            }
            else if (coordinates.z >= 0)
            {
                if (coordinates.z < minDistance * 2)
                {
                    coordinates.z = minDistance * 2;
                }
            }

            // The offset runs along world axes, whichever way the camera faces.
            spawnPosition += coordinates;

            // Spawned unrotated; setting the parent afterwards keeps the world position.
            GameObject kuvaTemp = Instantiate(turhaKuva, spawnPosition, Quaternion.identity);
            kuvaTemp.transform.parent = transform;
            // The prefab must carry a SpriteRenderer.
            kuvaTemp.GetComponent<SpriteRenderer>().sprite = sprite;
        }

	}
    void Update()
    {
        // Fires once per press, and each press adds a new set without removing earlier ones.
        if (Input.GetKeyDown(KeyCode.J))
        {
            ScatterSprites();
        }
    }
}
