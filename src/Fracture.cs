using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Breaks the whole object into its FractureLerp children, which fall under physics, and after
/// brokenDuration glides them back; the whole returns when every piece has finished.
/// </summary>
public class Fracture : MonoBehaviour
{
    public bool broken;
    [Tooltip("Seconds the object stays broken before the pieces glide back")]
    public float brokenDuration = 4f;
    [Tooltip("Seconds the pieces take to glide back")]
    public float lerpDuration = 1.5f;

    private Collider wholeCollider;
    private Renderer wholeRenderer;
    private List<FractureLerp> pieces = new List<FractureLerp>();

    void Awake()
    {
        wholeCollider = GetComponent<Collider>();
        wholeRenderer = GetComponent<Renderer>();
        // The pieces wait inactive, so they are looked up child by child.
        foreach (Transform child in transform)
        {
            FractureLerp piece = child.GetComponent<FractureLerp>();
            if (piece != null)
            {
                pieces.Add(piece);
            }
        }
    }

    public void FractureSequence()
    {
        broken = true;
        wholeCollider.enabled = false;
        wholeRenderer.enabled = false;
        foreach (FractureLerp piece in pieces)
        {
            piece.gameObject.SetActive(true);
        }
        Singleton<EffectPoolManager>.Instance.worldEffects.platformBreak.PlayEffect(transform.position);
        StartCoroutine(C_Restore());
    }

    private IEnumerator C_Restore()
    {
        yield return new WaitForSeconds(brokenDuration);

        foreach (FractureLerp piece in pieces)
        {
            piece.StartLerp(lerpDuration);
        }
        while (!pieces.TrueForAll(piece => piece.Finished()))
        {
            yield return null;
        }

        foreach (FractureLerp piece in pieces)
        {
            piece.gameObject.SetActive(false);
        }
        wholeCollider.enabled = true;
        wholeRenderer.enabled = true;
        broken = false;
    }
}
