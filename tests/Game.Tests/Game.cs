using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the player runs it: a fresh data folder, the splash scene, typed commands.
public sealed class Game
{
    readonly StringWriter log = new StringWriter();
    public readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly Session Session;

    public Game(bool handphone = false, params string[] awards)
    {
        Directory.CreateDirectory(Data);
        if (awards.Length > 0) File.WriteAllLines(Path.Combine(Data, "award.txt"), awards);
        Session = new Session(log, Data, handphone);
    }

    public string Output => log.ToString();

    // The output that the commands print, from here on.
    public string Run(params string[] commands)
    {
        int start = log.GetStringBuilder().Length;
        foreach (string c in commands) Session.Execute(c);
        return log.ToString().Substring(start);
    }

    // Runs frames until the condition holds, at most the given seconds; false if it never did.
    public bool WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = (int)(seconds / Engine.FrameTime); i > 0 && !condition(); i--) Run("wait 0.02");
        return condition();
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && !o.destroyed);
    public static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

    // The puzzle level's parts, as the tests read them.
    public static roomsolver Rooms => Camera.main.GetComponent<roomsolver>();
    public static roomdata Room(string name) => Get<roomdata>(name);
    public static playerscript Character => Get<playerscript>("HumanAI");
    public static NetworkScript Net => Get<NetworkScript>("NetworkObject");
    public static PlayerActionsScript Actions => Get<PlayerActionsScript>("Player");

    // Whether a point stands on a room's centre, depth aside.
    public static bool OnARoomCentre(Vector3 p) => Rooms.slotanchor.Any(a => Mathf.Abs(a.x - p.x) + Mathf.Abs(a.y - p.y) < 0.01f);
}
