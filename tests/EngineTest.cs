using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using HostScenes;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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
        PathPrefix = "";
        DontDestroyMusicClass.isHave = false; // static: each test is a new start, which places the MainManager prefab again
        HttpManager.LocalIP = "127.0.0.1"; // the headset listens on loopback, as the host starts it
        HttpManager.ApiUrl = "http://127.0.0.1:3000"; // as the host starts it: never the address in HttpManager.cs
        SceneKit.RegisterAll();
    }

    /// <summary>Loads a scene as the host does and runs a frame.</summary>
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    // ---- helpers shared by the test classes ------------------------------------------------------

    /// <summary>Put before a path that does not start with it (set by a class whose objects share one root).</summary>
    protected static string PathPrefix = "";

    protected static GameObject Find(string path)
    {
        GameObject go = Engine.FindPath(path.StartsWith(PathPrefix) ? path : PathPrefix + path);
        Assert.True(go != null, "no object " + path);
        return go;
    }

    protected static void Click(string path) { Click(Find(path)); }
    protected static void Click(GameObject go) { Engine.Click(go); Engine.RunUntilIdle(); }
    protected static void Type(string path, string text) { Engine.Type(Find(path), text); }
    protected static string Txt(string path) { return Find(path).GetComponent<Text>().text; }
    protected static bool Shown(string path) { return Find(path).activeInHierarchy; }

    protected static List<GameObject> Rows(string listPath)
    {
        var rows = new List<GameObject>();
        foreach (Transform t in Find(listPath).transform)
            if (t.gameObject.activeSelf) rows.Add(t.gameObject);
        return rows;
    }

    protected static string RowText(GameObject row, string child) { return row.transform.Find(child).GetComponent<Text>().text; }

    /// <summary>Runs frames until done holds (frames may come in on another thread).</summary>
    protected static void Until(Func<bool> done)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            Engine.Step();
            Thread.Sleep(2);
        }
    }

    /// <summary>PoolManagerHelper keeps prefabs in static caches; a reset of the engine destroys the prefabs.</summary>
    protected static void ClearPoolCaches()
    {
        PoolManagerHelper.cachePrefabs.Clear();
        PoolManagerHelper.cacheInstances.Clear();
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
