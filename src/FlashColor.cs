/*
 * Flashes the emission colour of a set of materials. An Init overload gathers the materials and
 * sets the timing, StartFlash rewinds the timer, and Update must then run every frame. Over the
 * flash, the emission fades from the original colour to the brightened target and back again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FlashColor
{
    private float colorLerpingTime;
    [Tooltip("Do not set to 0!"), Range(.01f, 3)] public float duration = 0.4f;
    /// <summary>
    /// Kept at duration / 2 by UpdateDuration; this is the length of each half of the fade.
    /// </summary>
    private float durationHalf = 0.2f;

    public Color originalColor = Color.white;
    public Color targetColor = Color.red;
    /// <summary>
    /// Multiplies targetColor, so values above 1 make the peak emission brighter than targetColor
    /// itself.
    /// </summary>
    [Range(1, 5)] public float targetColorBrightness = 1.5f;

    public List<Material> materialsToUpdate = new List<Material>();
	
    /// <summary>
    /// Only renderers that are enabled at this moment are collected, so a renderer enabled later is
    /// never flashed.
    /// </summary>
    public void Init(GameObject gameObjectToFlash, float? customDuration = null)
    {
        materialsToUpdate = new List<Material>();
        MeshRenderer mr = gameObjectToFlash.GetComponent<MeshRenderer>();
        if (mr != null && mr.enabled)
        {
            foreach (Material mat in mr.materials)
            {
                materialsToUpdate.Add(mat);
            }
        }
        SkinnedMeshRenderer smr = gameObjectToFlash.GetComponent<SkinnedMeshRenderer>();
        if (smr != null && smr.enabled)
        {
            foreach (Material mat in smr.materials)
            {
                materialsToUpdate.Add(mat);
            }
        }
        MeshRenderer[] childMr = gameObjectToFlash.GetComponentsInChildren<MeshRenderer>();
        if (childMr != null)
        {
            foreach (MeshRenderer childMesh in childMr)
            {
                if (childMesh.enabled)
                {
                    foreach (Material mat in childMesh.materials)
                    {
                        materialsToUpdate.Add(mat);
                    }
                }
            }
        }
        SkinnedMeshRenderer[] childSmr = gameObjectToFlash.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (childSmr != null)
        {
            foreach (SkinnedMeshRenderer childMesh in childSmr)
            {
                if (childMesh.enabled)
                {
                    foreach (Material mat in childMesh.materials)
                    {
                        materialsToUpdate.Add(mat);
                    }
                }
            }
        }
        UpdateDuration(customDuration);
    }
    public void Init(Material materialToFlash, float? customDuration = null)
    {
        materialsToUpdate = new List<Material>();
        materialsToUpdate.Add(materialToFlash);
        materialsToUpdate[0] = materialToFlash;
        UpdateDuration(customDuration);
    }
    public void Init(Material[] materialsToFlash, float? customDuration = null)
    {
        materialsToUpdate = new List<Material>();
        foreach (Material m in materialsToFlash)
        {
            materialsToUpdate.Add(m);
        }
        UpdateDuration(customDuration);
    }
    /// <summary>
    /// The duration is taken only when it is positive, and the timer is copied afterwards, so it
    /// overrides the reset done by UpdateDuration.
    /// </summary>
    public void OnValidate(FlashColor newValues)
    {
        UpdateDuration(newValues.duration);
        colorLerpingTime = newValues.colorLerpingTime;
        originalColor = newValues.originalColor;
        targetColor = newValues.targetColor;
        targetColorBrightness = newValues.targetColorBrightness;
    }
	/// <summary>
	/// A null or non-positive value keeps the current duration. The timer is parked at
	/// durationHalf, where the fade ratio is 1, so originalColor is written until the timer passes
	/// duration.
	/// </summary>
	public void UpdateDuration(float? customDuration = null)
	{
		if (customDuration != null && customDuration > 0)
		{
			duration = (float)customDuration;
		}
		durationHalf = duration / 2;
		colorLerpingTime = durationHalf;
	}
    /// <summary>
    /// Starts the fade-in from the beginning: with a duration of 0.4 the timer starts at -0.2.
    /// </summary>
    public void StartFlash()
    {
        colorLerpingTime = -durationHalf;
    }
    public void Update()
    {
        ChangeColor();
    }
    private void ChangeColor()
    {
        // After the full duration, no material is touched until StartFlash is called again.
        if (colorLerpingTime > duration)
        {
            return;
        }
        if (colorLerpingTime < 0)
        {
            colorLerpingTime += Time.deltaTime;
            // The ratio falls from 1 at -durationHalf to 0 at 0. With a duration of 0.4, a timer
            // of -0.1 gives 0.5, halfway to the brightened target.
            Color _newColor = Color.Lerp(targetColor * targetColorBrightness, originalColor, (colorLerpingTime) / -durationHalf);
            foreach (Material _mat in materialsToUpdate)
            {
                _mat.SetColor("_EmissionColor", _newColor);
            }
        }
        else
        {
            colorLerpingTime += Time.deltaTime;
            // The ratio rises from 0 to 1 over durationHalf, and Color.Lerp clamps it, so the
            // original colour is held until the timer passes duration.
            Color _newColor = Color.Lerp(targetColor * targetColorBrightness, originalColor, (colorLerpingTime) / durationHalf);
            foreach (Material _mat in materialsToUpdate)
            {
                _mat.SetColor("_EmissionColor", _newColor);
            }
        }
    }
}
