using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new run of the engine stand-in, with an empty data folder.</summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        PlayerLoop.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("persistent").FullName;
    }

    protected static string ActiveScene => SceneManager.GetActiveScene().name;

    protected static void Frames(int count, float seconds = 0.1f)
    {
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame(seconds);
    }

    /// <summary>Frames of 20 ms, a millisecond apart, until done; at most 20 seconds.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(20), "timed out in scene " + ActiveScene);
            PlayerLoop.Frame(0.02f);
            Thread.Sleep(1);
        }
    }
}

/// <summary>The S3 stand-in, serving a folder as the bucket, for the whole test run.</summary>
public static class Bucket
{
    static readonly string Folder = Directory.CreateTempSubdirectory("bucket").FullName;
    static readonly WebApplication Server = S3StandIn.Start(Folder, "mosesmovies", Environment.GetEnvironmentVariable("SSL_CERT_FILE"));

    public static void Clear()
    {
        Directory.Delete(Folder, true);
        Directory.CreateDirectory(Folder);
    }

    public static byte[] Put(string key, int size)
    {
        byte[] bytes = new byte[size];
        Random.Shared.NextBytes(bytes);
        Put(key, bytes);
        return bytes;
    }

    public static void Put(string key, string text) => Put(key, System.Text.Encoding.UTF8.GetBytes(text));

    static void Put(string key, byte[] bytes)
    {
        string path = Path.Combine(Folder, key);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }
}
