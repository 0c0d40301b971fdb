using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scripts are singletons: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh menu scene, built as the program builds it, signed in and run
/// for a second; what the scripts log is kept.
/// </summary>
public abstract class SceneTest
{
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        EngineLoop.EndPlay();
        Application.systemLanguage = SystemLanguage.English;
        PhotonNetwork.room = null;
        Console.SetOut(log);
        MenuScene.Build();
        Wait(1f);
    }

    protected static void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / 0.05f); frame++)
            EngineLoop.Frame(0.05f);
    }

    protected static GameObject Find(string name)
    {
        return EngineLoop.objects.First(o => o.name == name);
    }

    protected static MissionItem Card(string name)
    {
        return MissionsManager.instance.missionItems.First(m => m.Name == name);
    }

    protected static List<MessageItem> Messages()
    {
        return EngineLoop.objects.Where(o => o.name == "MessageItem(Clone)").Select(o => o.GetComponent<MessageItem>()).ToList();
    }
}
