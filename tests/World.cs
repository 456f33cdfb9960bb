using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: no objects, clock at zero, an empty save folder.
/// </summary>
public static class World
{
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        PlayerLoop.Reset();
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        return dir;
    }

    /// <summary>
    /// Starts the game as the example does: the scene MainMenu with a fresh save folder.
    /// </summary>
    public static string StartMenu()
    {
        string dir = Fresh();
        Host.Start(dir);
        return dir;
    }
}
