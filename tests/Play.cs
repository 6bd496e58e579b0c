using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as a player would: keys and clicks through Program.Run.
/// </summary>
public static class Play
{
    public static StringWriter Output;

    public static GameObject Player => GameObject.Find("Player");

    /// <summary>
    /// From the title screen's Start button into the level, with its first frame run.
    /// </summary>
    public static void Level()
    {
        Output = new StringWriter();
        Console.SetOut(Output);
        Program.Start();
        Program.Run("click StartGame");
    }

    public static void Run(string line) => Program.Run(line);

    public static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static bool Shown(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// Moves the player, at rest, to a point, then runs the frames.
    /// </summary>
    public static void Put(float x, float y, int frames = 2)
    {
        Player.transform.position = new Vector3(x, y, 0f);
        Player.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Run("- " + frames);
    }

    /// <summary>
    /// A fresh touch: the player leaves whatever it touches before being put on the object.
    /// </summary>
    public static void PutAt(string name, int frames = 2)
    {
        Vector3 at = GameObject.Find(name).transform.position;
        Put(-100f, 100f);
        Put(at.x, at.y, frames);
    }

    public static int Hearts => Player.GetComponent<PlayerHealth>().GetCurrentHealth();

    public static int Sounds(string clip) => Output.ToString().Split("[sound] " + clip + Environment.NewLine).Length - 1;
}
