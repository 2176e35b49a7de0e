using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Controlls the transperancy of the health spheres based on the imported alpha value
/// </summary>
public class HealthIndicator : MonoBehaviour
{
    /// <summary>
    /// Drives a column of health spheres. Each sphere covers an equal slice of health, and the
    /// highest sphere empties first.
    /// </summary>
    private float percentagePerSphere;
    private Color? sphereRimColor = null;
    public FlashColor flashColor;
    internal bool isBoss = false;

    List<GameObject> healthSpheres = new List<GameObject>();

    List<float> healthSpheresMinPercentage = new List<float>();

    List<List<ParticleSystem>> particleSystemLists = new List<List<ParticleSystem>>();

    List<Renderer> healthSphereShells = new List<Renderer>();

    // Use this for initialization
    void Start()
    {
        flashColor.Init(gameObject);

        //Saving the health spheres from the scene
        foreach (Transform child in transform)
        {
            healthSpheres.Add(child.gameObject);
            //ordering the list so the ones with the highest y value are first
            healthSpheres = healthSpheres.OrderByDescending(x => x.transform.position.y).ToList();
        }

        foreach (GameObject sphere in healthSpheres)
        {
            //Storing the particle systems on the spheres
            particleSystemLists.Add(sphere.GetComponentsInChildren<ParticleSystem>().ToList());
            //Storing the shells for fresnel effect
            healthSphereShells.Add(sphere.transform.GetChild(0).Find("Shell").GetComponent<Renderer>());

            // The rim colour is taken from the first shell only and is used to restore every
            // sphere.
            if (sphereRimColor == null)
            {
                sphereRimColor = healthSphereShells[0].material.GetColor("_RimColor");
            }
        }

        //Defining how much alpha one sphere should make up of the complete 0-1 alpha range
        percentagePerSphere = 1f / healthSpheres.Count;

        //Calculating the minimum alpha before the object becomes transparent, since the spehers should go into transparency one at a time
        for (int i = 0; i < healthSpheres.Count; i++)
        {
            // Sphere i is fully empty at or below this value. For example, with 4 spheres the
            // values are 0.75, 0.5, 0.25 and 0.
            healthSpheresMinPercentage.Add(1f - (percentagePerSphere * (i + 1)));
        }
    }

    // Update is called once per frame
    void Update()
    {
        flashColor.Update();
    }

    /// <summary>
    /// Loops through the spheres and calculates the alpha they should be using based on the sphere and imported value
    /// </summary>
    /// <param name="healthPercentage">The value [0-1] representing the alpha value for the objects</param>
    public void UpdateHealth(float healthPercentage)
    {
        flashColor.StartFlash();
        
        // Each sphere is judged on its own, so calling this with any percentage, rising or
        // falling, sets every sphere to the matching state.
        for (int i = 0; i < healthSpheres.Count; i++)
        {
            //Check if the sphere should be black aka transparent
            if (healthPercentage <= healthSpheresMinPercentage[i])
            {
                //Check if the material is not black already
                if (healthSphereShells[i].material.GetColor("_RimColor") != Color.black)
                {
                    healthSphereShells[i].material.SetColor("_RimColor", Color.black);
                    Color newColor = new Color(0, 0, 0, 0);
                    if (isBoss == true)
                    {
                        EffectPoolManager.Instance.worldEffects.BossHealthSpherePop.PlayEffect(healthSpheres[i].transform.position);
                    }
                    else
                    {
                        EffectPoolManager.Instance.worldEffects.HeroHealthSpherePop.PlayEffect(healthSpheres[i].transform.position);
                        
                    }
                    foreach (ParticleSystem particleSystem in particleSystemLists[i])
                    {
                        //Setting the alpha of the front spheres to 0
                        particleSystem.startColor = newColor;
                        particleSystem.playbackSpeed = 5;
                    }
                }
            }
            else
            {
                //Check if the material is black but should become transparent again
                if (healthSphereShells[i].material.GetColor("_RimColor") == Color.black )
                {
                    healthSphereShells[i].material.SetColor("_RimColor", sphereRimColor.Value);
                }

                //Calculating the alpha of the current sphere based on how close the healthPercentage is to the minimum health
                float alpha = Mathf.InverseLerp(healthSpheresMinPercentage[i], healthSpheresMinPercentage[i] + percentagePerSphere, healthPercentage);
                Color newColor = new Color(1f, 1f, 1f, alpha);
                foreach (ParticleSystem particleSystem in particleSystemLists[i])
                {
                    //Setting the alpha of the spheres
                    particleSystem.startColor = newColor;
                    // Playback speed 4 marks a partly drained sphere and 5 a popped one. A popped
                    // sphere that refills partway goes to 4; only those values are reset to 1 when
                    // the sphere is full, so other speeds are left alone.
                    if (alpha < 1)
                    {
                        if (particleSystem.playbackSpeed == 1 || particleSystem.playbackSpeed == 5)
                        {
                            particleSystem.playbackSpeed = 4;
                        }
                    }
                    else if (particleSystem.playbackSpeed == 4 || particleSystem.playbackSpeed == 5)
                    {
                        particleSystem.playbackSpeed = 1;
                    }
                }
            }
        }
    }
}
