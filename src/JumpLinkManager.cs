/*
 * Holds jump-link settings set in the inspector, the offset range and points per axis. It exposes
 * them read-only, together with one NavMeshAgent found in the scene, through a static instance.
 */
using UnityEngine;

public class JumpLinkManager : MonoBehaviour {
    public static JumpLinkManager instance;
    private NavMeshAgent agent;

    [SerializeField]
    
    private int minJumpLinkOffset=2;
    
    [SerializeField]
    private int maxJumpLinkOffset = 5;
    [SerializeField]
    private int pointsPerAxis = 3;
    
    
    // Use this for initialization
    void Awake () {
        // Assigned in Awake, so readers should use instance from Start onward.
        instance =this;
        agent = FindObjectOfType<NavMeshAgent>();
	}
	
    public int _minJumpLinkOffset
    {
        get { return minJumpLinkOffset; }
    }
    public int _maxJumpLinkOffset
    {
        get { return maxJumpLinkOffset; }
    }

    public int _pointsPerAxis
    {
        get { return pointsPerAxis; }
    }
    public NavMeshAgent _agent
    {
        get { return agent; }
    }
    

}
