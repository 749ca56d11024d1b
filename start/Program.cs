// The start: builds the Loader scene as the engine would, with the S3 stand-in serving a folder as
// the bucket, and runs it in real time until the next scene has run two seconds.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>A camera, and Loader with its Download, whose progress text and bar are joined.</summary>
    public static Download BuildLoaderScene(string host)
    {
        SceneManager.LoadScene("Loader");
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject loader = new GameObject("Loader");
        Download download = loader.AddComponent<Download>();
        download.host = host;
        download.ProgressText = new GameObject("ProgressText").AddComponent<Text>();
        download.ProgressCode = new GameObject("Progress").AddComponent<Progress>();
        download.ProgressCode.Bar = new GameObject("ProgressBar").AddComponent<Image>();
        download.ProgressCode.Parts = new[] { download.ProgressText.gameObject };
        loader.AddComponent<Loader>().Downloader = download;
        return download;
    }

    public static void Main(string[] args)
    {
        string bucket = args.Length > 0 ? args[0] : Path.Combine("stubs", "S3", "bucket");
        using var s3 = S3StandIn.Start(bucket, "mosesmovies", Path.Combine(Path.GetTempPath(), "s3-stand-in.pem"));
        Download download = BuildLoaderScene("localhost");

        Stopwatch clock = Stopwatch.StartNew();
        TimeSpan last = TimeSpan.Zero, end = TimeSpan.MaxValue;
        while (clock.Elapsed < end)
        {
            Thread.Sleep(16);
            TimeSpan now = clock.Elapsed;
            PlayerLoop.Frame((float)(now - last).TotalSeconds);
            last = now;
            if (end == TimeSpan.MaxValue && SceneManager.GetActiveScene().name != "Loader")
                end = now + TimeSpan.FromSeconds(2);
        }
        Console.WriteLine("Progress: " + download.ProgressText.text);
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Money raised: " + Core.GetMoneyRaised());
    }
}
