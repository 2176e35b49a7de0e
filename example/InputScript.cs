using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The example's input script: one line a step, `FRAMES token…`, the tokens held for that many frames.
/// Tokens: a KeyCode name, `axis:NAME=VALUE`, `vrN:pos=X,Y,Z`, `vrN:trigger=VALUE`, `vrN:menu`. `#` starts a comment.
/// </summary>
public static class InputScript
{
    static readonly HashSet<string> axesSet = new HashSet<string>();

    /// <summary>Sets keys, axes and VR devices for the next frame from the tokens.</summary>
    public static void Apply(string[] tokens)
    {
        var keys = new List<KeyCode>();
        var menus = new HashSet<int>();
        foreach (string axis in axesSet) Input.SetAxis(axis, 0f);
        foreach (string token in tokens)
        {
            if (token.StartsWith("axis:"))
            {
                string[] kv = token.Substring(5).Split('=');
                Input.SetAxis(kv[0], Num(kv[1]));
                axesSet.Add(kv[0]);
            }
            else if (token.StartsWith("vr"))
            {
                int colon = token.IndexOf(':');
                int device = int.Parse(token.Substring(2, colon - 2));
                string rest = token.Substring(colon + 1);
                if (rest == "menu") menus.Add(device);
                else if (rest.StartsWith("trigger=")) SteamVR_Controller.SetTrigger(device, Num(rest.Substring(8)));
                else if (rest.StartsWith("pos="))
                {
                    string[] p = rest.Substring(4).Split(',');
                    SteamVR_Controller.SetPose(device, new Vector3(Num(p[0]), Num(p[1]), Num(p[2])), Quaternion.identity);
                }
                else throw new FormatException("unknown VR token " + token);
            }
            else keys.Add((KeyCode)Enum.Parse(typeof(KeyCode), token));
        }
        for (int i = 0; i < 3; i++) SteamVR_Controller.SetMenu(i, menus.Contains(i));
        Input.SetHeld(keys);
    }

    /// <summary>Runs one script line; returns false for a blank or comment line.</summary>
    public static bool RunLine(string line)
    {
        int hash = line.IndexOf('#');
        if (hash >= 0) line = line.Substring(0, hash);
        string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return false;
        Run(int.Parse(parts[0]), parts[1..]);
        return true;
    }

    public static void Run(int frames, params string[] tokens)
    {
        for (int i = 0; i < frames && !Loop.quit; i++)
        {
            Apply(tokens);
            Loop.Frame();
        }
    }

    /// <summary>Sets up an axis the input types read, at rest.</summary>
    public static void SetUpAxis(string name)
    {
        axesSet.Add(name);
        Input.SetAxis(name, 0f);
    }

    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
