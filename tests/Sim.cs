using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene and runs the frame loop with input tokens, as the example does.</summary>
public static class Sim
{
    public static void Start(bool ai = false)
    {
        Loop.echo = false;
        Loop.Reset();
        Scene.Build(ai);
    }

    public static void Run(int frames, params string[] tokens) { InputScript.Run(frames, tokens); }
}
