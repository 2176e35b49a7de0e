using System.Linq;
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

    /// <summary>Whether a line containing the text was printed since the scene started.</summary>
    public static bool Printed(string text) { return Loop.lines.Any(l => l.Contains(text)); }
}
