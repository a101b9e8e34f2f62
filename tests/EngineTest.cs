using System;
using System.IO;
using System.Runtime.CompilerServices;
using HostScenes;
using StandIn;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine with all scene builders registered, and a data folder of its
/// own that holds a copy of the repository's Config/ beside it (Application.dataPath + "/../Config").
/// </summary>
public abstract class EngineTest : IDisposable
{
    public static readonly string RepoRoot = FindRoot();
    protected readonly string Root;

    protected EngineTest()
    {
        Root = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        CopyDir(Path.Combine(RepoRoot, "Config"), Path.Combine(Root, "Config"));
        Directory.CreateDirectory(Path.Combine(Root, "Data"));
        Engine.Reset();
        Engine.DataPath = Engine.PersistentDataPath = Path.Combine(Root, "Data");
        Engine.Reset();
        HttpManager.LocalIP = "127.0.0.1"; // the headset listens on loopback, as the host starts it
        SceneKit.RegisterAll();
    }

    /// <summary>Loads a scene as the host does and runs a frame.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(Root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }

    // The repository is the folder above this source file, wherever the build output goes.
    static string FindRoot([CallerFilePath] string file = "") => Path.GetDirectoryName(Path.GetDirectoryName(file));

    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        if (!Directory.Exists(from)) return;
        foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
    }
}
