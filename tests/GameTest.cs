/*
 * Each test starts the game afresh, as a new run of the example does, and plays it with the
 * example's commands. Exceptions that Unity would log fail the test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected List<string> log = new List<string>();
    protected const string Ammo = "/player1/CameraRoot/PlayerCamera/Hud/Ammo/Counter/Current";
    protected const string Rifle = "/player1/CameraRoot/PlayerCamera/Weapons/Rifle";

    static Dictionary<FieldInfo, object> firstValues;

    protected GameTest()
    {
        // Unity's domain reload: every static of the game and the engine back to its first value,
        // and each collection new and empty, as it starts.
        firstValues = firstValues ?? new[] { typeof(Engine), typeof(PublicVariables), typeof(Scenes) }
            .SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.IsGenericTypeDefinition && !t.Name.StartsWith("<"))
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in firstValues)
        {
            bool collection = value is IEnumerable && !(value is string) && value.GetType().GetConstructor(Type.EmptyTypes) != null;
            field.SetValue(null, collection ? Activator.CreateInstance(value.GetType()) : value);
        }
        Application.logMessageReceived += (text, stackTrace, type) => log.Add(type == LogType.Exception ? text + stackTrace : text);
        Scenes.Start();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(log, line => line.Contains("Exception"));
    }

    protected void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    protected GameObject Find(string path)
    {
        return Commands.Object(path);
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.001f, expected + " != " + actual);
    }

    protected string Text(string path)
    {
        return Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    protected void Host(string mode = "Arena", string weapon = "Rifle", string team = "White")
    {
        Play("type /MenuCanvas/NamePanel/NameInput ana", "click /MenuCanvas/NamePanel/Continue",
            "click /MenuCanvas/MainMenu/" + mode, "click /MenuCanvas/MainMenu/" + weapon, "click /MenuCanvas/MainMenu/Host",
            "wait 0.1", "click /TeamCanvas/" + team, "wait 0.1");
    }

    // Another player's machine connects, picks a team and sends its name, as its team button does.
    protected void Join(int team, float z = 18)
    {
        Play("connect", "rpc 1 /ServerEngine PublicVariables SpawnPlayerServerRpc 1", "wait 0.05",
            "move /player2 0 1 " + z + " 180", "rpc 1 /ServerEngine PublicVariables UpdateNameServerRpc 1 bob " + team, "wait 0.05");
    }

    // Player 2 fires along -z from where it stands, at the host on the white spawn point.
    protected void Shoot(int bullets)
    {
        for (int i = 0; i < bullets; i++)
        {
            Play("rpc 1 /ServerEngine ServerRpcs SpawnBulletServerRpc 0,180,0 0,1.6,18 1 false", "wait 0.05");
        }
    }

    // Ends the warmup with P and waits out the round start countdown.
    protected void StartRound()
    {
        Play("press P", "wait 11", "wait 5.2");
    }

    // Runs frames until the text at path reads as asked; every text it showed on the way.
    protected List<string> WaitForText(string path, string text, float seconds)
    {
        var seen = new List<string>();
        for (int frame = 0; frame < seconds * 60 && !seen.Contains(text); frame++)
        {
            Engine.Frame();
            GameObject go = Engine.Find(path);
            if (go.activeInHierarchy && !seen.Contains(Text(path)))
            {
                seen.Add(Text(path));
            }
        }
        Assert.Contains(text, seen);
        return seen;
    }
}
