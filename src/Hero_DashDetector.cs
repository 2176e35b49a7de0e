/*
 * Keeps a trigger capsule the same size as the hero's collider, placed where a dash would land. It
 * records tagged colliders overlapping that spot. Hero_Dash treats an empty list as a free
 * destination, and Hero_Dive removes broken platforms from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hero_DashDetector : MonoBehaviour
{
    private Hero hero;
    private CapsuleCollider capsuleCollider;
    private CapsuleCollider heroCapsuleCollider;
    public float offsetY;
    private Vector3 offset;

    public List<Collider> hitColliders = new List<Collider>();

    private void Start()
    {
        offset = new Vector3(0, offsetY, 0);

        hero = Singleton<GameManager>.Instance.hero;
        heroCapsuleCollider = hero.GetComponent<CapsuleCollider>();
        capsuleCollider = GetComponent<CapsuleCollider>();
        // Size is copied once at Start, so later changes to the hero's capsule are not followed.
        capsuleCollider.height = heroCapsuleCollider.height;
        capsuleCollider.radius = heroCapsuleCollider.radius;
        capsuleCollider.isTrigger = true;
    }

    //moves detector while dashing
    public void Move(Vector3 direction)
    {
        Vector3 newPos;
        // Uses the same deadZone and range as Hero_Dash, so the detector stays on the exact
        // destination Dash would pick.
        if (direction.magnitude > hero.dash.deadZone)
        {
            newPos = hero.transform.position + hero.dash.range * direction.normalized + offset;
        }
        else
        {
            newPos = hero.transform.position + offset;
        }
        transform.position = newPos;
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.CompareTag("Obstacle") || collider.transform.CompareTag("Boss") || collider.transform.CompareTag("Platform"))
        {
            // Objects with FractureLerp never block a dash.
            if (collider.gameObject.GetComponent<FractureLerp>()) return;
            hitColliders.Add(collider);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.transform.CompareTag("Obstacle") || collider.transform.CompareTag("Boss") || collider.transform.CompareTag("Platform"))
        {
            // Exit removes without the FractureLerp check, since removing an absent collider
            // leaves the list unchanged.
            hitColliders.Remove(collider);
        }
    }
}
