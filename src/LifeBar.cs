/*
 * Shows HP as a segmented bar: each child renderer is one segment, and each frame segments whose
 * index falls below the filled count are shown and the rest hidden.
 */
using UnityEngine;

public class LifeBar : MonoBehaviour
{
    public Renderer[] lifeBars;
    private int childCount;

    [Range(0,1000)]
    public float HP = 1000;
    private float maxHp = 1000;

   
    void Start()
    {
        childCount = transform.childCount;
        lifeBars = new Renderer[childCount];
        for (int i = 0; i < childCount; i++)
        {
            lifeBars[i] = transform.GetChild(i).GetComponent<Renderer>();
        }
    }

    void Update()
    {
        float healthPercent = (HP/maxHp);
        float barConverter = childCount * healthPercent;

        for (int i = 0; i < childCount; i++)
        {
            // Example: with 10 children and HP 450, barConverter is 4.5, truncated to 4, so
            // segments 0 to 3 show.
            if ((int)barConverter <= i )
            {
                lifeBars[i].enabled = false;
            }
            if ((int)barConverter > i)
            {
                lifeBars[i].enabled = true;
            }

        }

    }

}
