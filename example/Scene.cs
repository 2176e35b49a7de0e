using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the editor's scene file would hold it: game flow and UI, the hero and
/// its world, the boss rig, then the hero AI's world.
/// </summary>
public static partial class Scene
{
    public static void Build(bool ai = false)
    {
        BuildGameFlow();
        BuildHero();
        BuildBoss();
        BuildAI(ai);
    }

    static GameObject Obj(string name, Transform parent = null, Vector3? pos = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (pos.HasValue) go.transform.position = pos.Value;
        return go;
    }

    /// <summary>A box of the given size: scaled, with a unit BoxCollider, a MeshRenderer and a MeshFilter.</summary>
    static GameObject Box(string name, Vector3 pos, Vector3 size, string tag = "Untagged", Transform parent = null)
    {
        GameObject go = Obj(name, parent, pos);
        go.transform.localScale = size;
        go.tag = tag;
        go.AddComponent<BoxCollider>();
        go.AddComponent<MeshRenderer>();
        go.AddComponent<MeshFilter>();
        return go;
    }
}
