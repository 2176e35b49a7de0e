using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools empty, inactive GameObjects parented to this object.
/// </summary>
public class ObjectPoolingManager : MonoBehaviour
{

    [Tooltip("Initial Generation of GameObject Count")]
    public int initObjCount = 100;
    [Tooltip("Subsequent Generation of GameObject Count")]
    public int subsequentObjCount = 10;

    /// <summary>
    /// Each pool manager keeps its own list, holding only its own children.
    /// </summary>
    private List<GameObject> ObjList = new List<GameObject>();

    void Awake()
    {
        for (var i = 0; i < initObjCount; i++)
        {
            ObjList.Add(GenerateNewGO());
        }
    }

    public GameObject getGameObject()
    {
        // When empty, adds a batch of subsequentObjCount objects before handing one out; if that
        // count is 0 or less, getFreeGO throws on the empty list.
        if (ObjList.Count > 0)
        {
            return getFreeGO();
        }
        else
        {
            for (var i = 0; i < subsequentObjCount; i++)
            {
                ObjList.Add(GenerateNewGO());
            }
            return getFreeGO();
        }
    }

    public GameObject getFreeGO()
    {
        // Throws if the list is empty; getGameObject tops it up first.
        GameObject freeGO = ObjList[0];
        ObjList.RemoveAt(0);
        return freeGO;
    }

    public void resetGameObject(GameObject go)
    {
        // Reparents and deactivates the object and adds it back to the list for reuse.
        go.transform.parent = transform;
        go.SetActive(false);
        ObjList.Add(go);
    }

    GameObject GenerateNewGO()
    {
        GameObject newGO = new GameObject();
        newGO.transform.parent = transform;
        newGO.SetActive(false);
        return newGO;
    }
}
