using UnityEngine;

/// <summary>
/// A platform the hero stands on; it is broken while its Fracture is.
/// </summary>
[RequireComponent(typeof(Fracture))]
public class Platform : MonoBehaviour
{
    private Fracture fracture;

    public bool _isBroken { get { return fracture.broken; } }

    void Awake()
    {
        fracture = GetComponent<Fracture>();
    }
}
