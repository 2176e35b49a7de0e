using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, runs the engine stand-in's frame loop over an input script and prints a
/// status line after each script line. Usage: example [script] [--ai]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string script = Array.Find(args, a => !a.StartsWith("--")) ?? "example/input.txt";
        bool ai = Array.IndexOf(args, "--ai") >= 0;
        Loop.Reset();
        Scene.Build(ai);
        foreach (string line in File.ReadAllLines(script))
        {
            if (Loop.quit) break;
            if (InputScript.RunLine(line)) Loop.Print(Status());
        }
        return 0;
    }

    public static string Status()
    {
        GameManager gm = GameManager.Instance;
        Hero hero = gm.hero;
        Vector3 p = hero.transform.position;
        string menu = gm.activeMenu ? gm.activeMenu.name : "none";
        string boss = gm.bossHealthUI ? gm.bossHealthUI.GetComponent<UnityEngine.UI.Image>().fillAmount.ToString("0.000") : "-";
        return string.Format("frame {0} | hero {1} {2} hp {3} | boss {4} | menu {5} | {6}",
            Time.frameCount, p, hero.currentState, hero.currentHealth, boss, menu, gm.heroGamestate);
    }
}
