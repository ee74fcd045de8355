using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh root folder and loop for each test, the program's scenes registered as the host does.</summary>
public static class Engine
{
    public static string Fresh(string program = null)
    {
        string root = Path.Combine(Path.GetTempPath(), "viewer-tests", Guid.NewGuid().ToString("N"));
        PlayerLoop.Reset(root);
        // A new process: the settings object's "first instance" flag starts false.
        typeof(S_ZENRILIO_IVR_CFG).GetField("created", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
        S_ZENRILIO_IVR_CFG.cfg = new SharpConfig.Configuration();
        I2.Loc.LocalizationManager.CurrentLanguage = "French";
        // Tests begin behind the licence check, which can't pass here.
        Scenes.BehindLicence = true;
        if (program != null) Scenes.Start(program);
        return root;
    }

    public static T Find<T>(string objectName) where T : Component
    {
        return GameObject.Find(objectName).GetComponent<T>();
    }
}
