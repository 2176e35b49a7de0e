/*
 * Tag strings kept as constants so comparisons share one spelling; each must match a tag defined
 * in the project.
 */
using UnityEngine;

public class TagManager : MonoBehaviour {

    public const string hero = "Hero";
    public const string heroRespawn = "Respawn";
    public const string boss = "Boss";
    public const string obstacle = "Obstacle";
    public const string backgroundObject = "Background";
    public const string platform = "Platform";
    public const string waypoint = "Waypoint";

}
