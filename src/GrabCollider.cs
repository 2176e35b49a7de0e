/*
 * Keeps a list of the hero-tagged Grabbable objects that currently overlap a trigger capsule. Init
 * must be called before use, because it turns the capsule into a trigger.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class GrabCollider : MonoBehaviour
{
    internal CapsuleCollider capsuleCollider;

    public List<Grabbable> hitGrabbables = new List<Grabbable>();
    internal void Init()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
        capsuleCollider.isTrigger = true;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Hero"))
        {
            Grabbable grabbable = collider.GetComponent<Grabbable>();
            // The Contains check keeps each grabbable in the list only once.
            if (grabbable && !hitGrabbables.Contains(grabbable))
            {
                hitGrabbables.Add(grabbable);
            }
        }
    }

    void OnTriggerExit(Collider collider)
    {
        // Exits are not filtered by tag, but only objects that are already listed get removed.
        Grabbable grabbable = collider.GetComponent<Grabbable>();
        if (grabbable && hitGrabbables.Contains(grabbable))
        {
            hitGrabbables.Remove(grabbable);
        }
    }
}
