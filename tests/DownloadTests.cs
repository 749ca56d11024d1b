/*
 * Runs Download and Download2, and the whole loader scene, against files put in the bucket,
 * driving frames until a scene becomes active. Each test then checks what its run left behind: the
 * files fetched into the persistent data folder, the saved "DL" + file flags and other values, and
 * the progress texts recorded each frame. The constructor empties the bucket and clears both
 * bundle-loaded flags. Some tests make one reply stall, and those check that the file still
 * arrives whole and that no frame is held up.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 1 to 6: the downloaders against the S3 stand-in, driven by the player loop.</summary>
public class DownloadTests : SceneTest
{
    /// <summary>
    /// Progress texts recorded by RunUntilScene or by a test's own loop, one per frame and repeats
    /// kept.
    /// </summary>
    readonly List<string> shown = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so this clearing runs before every test and no
    /// test sees another's files or flags.
    /// </summary>
    public DownloadTests()
    {
        Bucket.Clear();
        Core.AssetBundleLoaded2 = Core.AssetBundleLoaded3 = false;
    }

    /// <summary>A scene button's downloader, its progress text and bar joined.</summary>
    static T Downloader<T>(string sceneLoader) where T : MainScript, new()
    {
        // The object is active, so the stub sends OnEnable at once, before the fields below are
        // set; Start comes only with the next frame, by which time they are set.
        T downloader = new GameObject("Downloader").AddComponent<T>();
        // dynamic binds these assignments by name on T's runtime type, so one helper serves both
        // downloaders; a member T lacks fails at run time, not at compile time.
        dynamic fields = downloader;
        fields.host = "localhost";
        fields.SceneLoader = sceneLoader;
        fields.ProgressText = new GameObject("ProgressText").AddComponent<Text>();
        // Parts stays the empty default, so showing or hiding the progress toggles only the bar.
        Progress progress = new GameObject("Progress").AddComponent<Progress>();
        progress.Bar = new GameObject("ProgressBar").AddComponent<Image>();
        fields.ProgressCode = progress;
        return downloader;
    }

    // Runs until the scene loads, keeping each frame's progress text.
    void RunUntilScene(string scene, Text progressText)
    {
        // The text is recorded before the scene is checked, so the text of the frame in which the
        // scene loads is kept too.
        RunUntil(() =>
        {
            shown.Add(progressText.text);
            return ActiveScene == scene;
        });
    }

    /// <summary>
    /// Where a downloaded file is expected to be saved, e.g. "Act3.mp4" under
    /// Application.persistentDataPath.
    /// </summary>
    static string Fetched(string file) => Path.Combine(Application.persistentDataPath, file);

    // Half a second of frames, for a reply that changes nothing to come in.
    static void Settle()
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        RunUntil(() => clock.ElapsedMilliseconds > 500);
    }

    [Fact]
    public void StartUpStoresTheLanguagesAndLoadsTheMenuWithTheTotal()
    {
        Bucket.Put("money.txt", " 1,234 \n");
        Assert.Equal("", Core.GetMoneyRaised());

        Download download = Program.BuildLoaderScene("localhost");
        // Waits for the total as well as the scene, since the total may still be missing when Menu
        // loads.
        RunUntil(() => ActiveScene == "Menu" && Core.GetMoneyRaised() != "");

        Assert.Contains("Vietnamese", PlayerPrefs.GetString("LanguageList"));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(PlayerPrefs.HasKey("DLIntro.mp4"));
        // Loading ends with the bar's object deactivated.
        Assert.False(download.ProgressCode.Bar.gameObject.activeSelf);
        Assert.Equal("1,234", Core.GetMoneyRaised());
    }

    [Fact]
    public void AnEmptyTotalKeepsTheOldOne()
    {
        Bucket.Put("money.txt", "");
        Core.SetMoneyRaised("99");
        Program.BuildLoaderScene("localhost");
        Settle();
        Assert.Equal("99", Core.GetMoneyRaised());
    }

    /// <summary>
    /// Distinct keeps the first occurrence of each text in order, so {"0%", "0%", "80%", "100%"}
    /// gives [0, 80, 100]. Every recorded text must parse as a number once "%" is trimmed; an empty
    /// text, the default of the stub's Text, would make int.Parse throw.
    /// </summary>
    static int[] Percentages(IEnumerable<string> texts) => texts.Distinct().Select(t => int.Parse(t.TrimEnd('%'))).ToArray();

    [Fact]
    public void AnActVideoIsFetchedOverHttpThenItsSceneLoads()
    {
        byte[] served = Bucket.Put("Act3.mp4", 300 * 1024);
        Download download = Downloader<Download>("Act3");
        download.StartDownloadNow(3);
        RunUntilScene("Act3", download.ProgressText);

        Assert.Equal(served, File.ReadAllBytes(Fetched("Act3.mp4")));
        Assert.True(PlayerPrefs.HasKey("DLAct3.mp4"));
        Assert.Equal(1f, download.ProgressCode.Bar.fillAmount);
        int[] percentages = Percentages(shown);
        Assert.Equal(percentages.OrderBy(p => p), percentages);
        Assert.Equal(100, percentages.Last());
        Assert.True(percentages.Length > 2);
    }

    [Fact]
    public void ActFourFetchesBothFilesThePercentageGoingOn()
    {
        // Two files of different lengths, so that a swapped or merged save would fail the byte
        // comparisons below.
        byte[] first = Bucket.Put("Act4.mp4", 3000);
        byte[] second = Bucket.Put("Act4-2.mp4", 2000);
        Download download = Downloader<Download>("Act4");
        download.StartDownloadNow(4);
        RunUntilScene("Act4", download.ProgressText);

        Assert.Equal(first, File.ReadAllBytes(Fetched("Act4.mp4")));
        Assert.Equal(second, File.ReadAllBytes(Fetched("Act4-2.mp4")));
        Assert.Equal(new[] { 0, 80, 100 }, Percentages(shown));
    }

    [Fact]
    public void AnActVideoStalledFifteenSecondsIsAskedForAgainAndFetchedWhole()
    {
        byte[] served = Bucket.Put("Act3.mp4", 300 * 1024);
        S3StandIn.StallNext = 5;
        Download download = Downloader<Download>("Act3");
        download.StartDownloadNow(3);
        RunUntil(() => ActiveScene == "Act3");

        Assert.Equal(served, File.ReadAllBytes(Fetched("Act3.mp4")));
    }

    [Fact]
    public void ActOneIsFlaggedAndLaunchedWithoutAFetch()
    {
        // No file is put in the bucket: Act 1 is expected to be flagged and its scene loaded with
        // nothing saved to disk.
        Download download = Downloader<Download>("Act1");
        download.StartDownloadNow(1);
        RunUntil(() => ActiveScene == "Act1");

        Assert.True(PlayerPrefs.HasKey("DLAct1.mp4"));
        Assert.False(File.Exists(Fetched("Act1.mp4")));
    }

    // Download2 in a loader scene, its Start run, as a scene holds it.
    static Download2 SceneBundleLoader()
    {
        Download2 download = Downloader<Download2>("");
        // One frame sends Start before StartDownloadNow is called, as in a scene where the object
        // already existed.
        Frames(1);
        return download;
    }

    /// <summary>
    /// Bundle i is put at "Android/8/scenes" + i + ".dat" with 2000 + i bytes, e.g. 2002 for i = 2,
    /// so no two bundles are equal.
    /// </summary>
    static byte[][] PutScenes() => Enumerable.Range(0, 4).Select(i => Bucket.Put("Android/8/scenes" + i + ".dat", 2000 + i)).ToArray();

    /// <summary>
    /// The stub's AssetBundle.LoadFromFile accepts any file that exists and is not empty, so the
    /// text "bundle" is enough to load as one.
    /// </summary>
    static void FlagScenes(bool onDisk)
    {
        for (int i = 0; i < 4; i++)
        {
            PlayerPrefs.SetString("DLscenes" + i + ".dat", "1");
            if (onDisk)
                File.WriteAllText(Fetched("scenes" + i + ".dat"), "bundle");
        }
    }

    [Fact]
    public void SceneBundlesAreFetchedOverHttpsInOrderThenTheMenuLoads()
    {
        byte[][] served = PutScenes();
        Bucket.Put("money.txt", "42\n");
        Download2 download = SceneBundleLoader();
        download.StartDownloadNow(0);
        RunUntilScene("Menu", download.ProgressText);
        // The total may arrive after Menu loads, so it is waited for separately.
        RunUntil(() => Core.GetMoneyRaised() != "");

        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(served[i], File.ReadAllBytes(Fetched("scenes" + i + ".dat")));
            Assert.True(PlayerPrefs.HasKey("DLscenes" + i + ".dat"));
        }
        Assert.Equal(new[] { 0, 11, 19, 70, 100 }, Percentages(shown));
        Assert.Equal("42", Core.GetMoneyRaised());
    }

    [Fact]
    public void BundlesAlreadyThereStepTheBarASecondApart()
    {
        FlagScenes(true);
        Download2 download = SceneBundleLoader();
        download.StartDownloadNow(0);
        List<float> times = new List<float>();
        // Each new text is stored with the Time.time of the frame that first showed it.
        RunUntil(() =>
        {
            if (!shown.Contains(download.ProgressText.text))
            {
                shown.Add(download.ProgressText.text);
                times.Add(Time.time);
            }
            return ActiveScene == "Menu";
        });
        // The time at which Menu loads, so the step from "100%" to the scene is checked as well.
        times.Add(Time.time);

        Assert.Equal(new[] { "0%", "25%", "50%", "75%", "100%" }, shown);
        // Starts at i = 2, so the gap from "0%" to "25%" is not checked. Time.time moves only by
        // whole frames, which is why the range allows a little on either side of one second.
        for (int i = 2; i < times.Count; i++)
            Assert.InRange(times[i] - times[i - 1], 0.98f, 1.03f);
    }

    [Fact]
    public void ABundleThatFailsToLoadIsFetchedAgain()
    {
        byte[][] served = PutScenes();
        FlagScenes(true);
        File.Delete(Fetched("scenes2.dat"));
        Download2 download = SceneBundleLoader();
        download.StartDownloadNow(0);
        RunUntil(() => ActiveScene == "Menu");

        Assert.Equal(served[2], File.ReadAllBytes(Fetched("scenes2.dat")));
        Assert.Equal("bundle", File.ReadAllText(Fetched("scenes1.dat")));
    }

    [Fact]
    public void AnotherScenesVersionFetchesTheBundlesAgain()
    {
        byte[][] served = PutScenes();
        FlagScenes(true);
        // A stored version other than "8", the one expected after the run, makes bundles that are
        // flagged and on disk be fetched again.
        PlayerPrefs.SetString("scenesversion", "7");
        Download2 download = SceneBundleLoader();
        download.StartDownloadNow(0);
        RunUntil(() => ActiveScene == "Menu");

        Assert.Equal(served[3], File.ReadAllBytes(Fetched("scenes3.dat")));
        Assert.Equal("8", PlayerPrefs.GetString("scenesversion"));
    }

    [Fact]
    public void AnEpisodeGroupIsFetchedInOrderThenItsBundleLoadsAndItsSceneStarts()
    {
        string[] files = { "Act2.mp4", "Act3.mp4", "Act4.mp4", "Act4-2.mp4" };
        // Each episode file is 1500 bytes; the expected percentages below follow from how the
        // downloader weighs the four of them.
        byte[][] served = files.Select(f => Bucket.Put(f, 1500)).ToArray();
        FlagScenes(true);
        Download2 download = Downloader<Download2>("Act2");
        download.StartDownloadNow(2);
        RunUntilScene("Act2", download.ProgressText);

        for (int i = 0; i < files.Length; i++)
            Assert.Equal(served[i], File.ReadAllBytes(Fetched(files[i])));
        Assert.Equal(new[] { 0, 21, 43, 89, 100 }, Percentages(shown));
        Assert.True(Core.AssetBundleLoaded2);
    }

    [Fact]
    public void AStalledEpisodeIsAskedForAgainWithoutHoldingAFrame()
    {
        byte[] served = Bucket.Put("Intro.mp4", 300 * 1024);
        Bucket.Put("Act1.mp4", 1500);
        FlagScenes(true);
        S3StandIn.StallNext = 5;
        Download2 download = Downloader<Download2>("Act1");
        download.StartDownloadNow(1);
        // Measures wall time between the predicate's calls, one per frame; the first gap also
        // holds the time up to the first frame.
        System.Diagnostics.Stopwatch frame = System.Diagnostics.Stopwatch.StartNew();
        System.TimeSpan longest = System.TimeSpan.Zero;
        RunUntil(() =>
        {
            longest = frame.Elapsed > longest ? frame.Elapsed : longest;
            frame.Restart();
            return ActiveScene == "Act1";
        });

        Assert.Equal(served, File.ReadAllBytes(Fetched("Intro.mp4")));
        // The stall lasts five seconds, so any frame under one second shows the wait happened
        // outside the frames.
        Assert.True(longest < System.TimeSpan.FromSeconds(1), "a frame took " + longest);
    }

    [Fact]
    public void AFileTheServerDoesNotHaveIsNeitherSavedNorFlagged()
    {
        // Nothing is in the bucket, so both calls are expected to throw IOException at once; the
        // Download2 here gets no frame before its call.
        Assert.Throws<IOException>(() => Downloader<Download>("Act3").StartDownloadNow(3));
        Assert.Throws<IOException>(() => Downloader<Download2>("Act1").StartDownloadNow(1));
        // Two frames give any work still pending a chance to set a flag before the check.
        Frames(2);

        Assert.False(PlayerPrefs.HasKey("DLAct3.mp4") || PlayerPrefs.HasKey("DLIntro.mp4"));
    }

    [Fact]
    public void TheLastGroupEndsInTheActEightMovie()
    {
        // Acts 5 to 8 are flagged and the scene bundles are on disk, so the final group is
        // expected to end in the movie player with Act8.mp4 queued and the current act moved on to
        // 9.
        foreach (string act in new[] { "Act5", "Act6", "Act7", "Act8" })
            PlayerPrefs.SetString("DL" + act + ".mp4", "1");
        FlagScenes(true);
        Core.iCurrentAct = 8;
        Download2 download = Downloader<Download2>("Act8");
        download.StartDownloadNow(3);
        RunUntil(() => ActiveScene == "MoviePlayer");

        Assert.True(Core.AssetBundleLoaded3);
        Assert.True(Core.Act8Played && Core.CurrentActPlayed("8"));
        Assert.Equal(9, PlayerPrefs.GetInt("CurrentAct"));
        Assert.Equal("Act8.mp4", Core.sMovieToPlay);
    }

    [Fact]
    public void ANewLanguageVersionDropsTheLanguageDataAndStoresTheList()
    {
        // Three fields split by "^"; the test expects the third as the stored list and waits for
        // the first to be saved as the version.
        Bucket.Put("localize.txt", "3^1000^English,Vietnamese,French\n");
        PlayerPrefs.SetString("LoadI2", "1");
        PlayerPrefs.SetString("DLI2.dat", "1");
        FlagScenes(true);
        SceneBundleLoader().StartDownloadNow(0);
        RunUntil(() => PlayerPrefs.GetString("LanguageVer") == "3");

        Assert.Equal("English,Vietnamese,French", PlayerPrefs.GetString("LanguageList"));
        // The stale language keys are expected to be removed, not just overwritten.
        Assert.False(PlayerPrefs.HasKey("LoadI2") || PlayerPrefs.HasKey("DLI2.dat"));
    }

    [Fact]
    public void TheSameLanguageVersionChangesNothing()
    {
        Bucket.Put("localize.txt", "3^1000^English,Vietnamese,French");
        PlayerPrefs.SetString("LanguageVer", "3");
        PlayerPrefs.SetString("LanguageList", "English");
        PlayerPrefs.SetString("LoadI2", "1");
        FlagScenes(true);
        SceneBundleLoader().StartDownloadNow(0);
        // Nothing changes in this case, so there is no event to wait for, only a fixed half second
        // of frames.
        Settle();

        Assert.Equal("English", PlayerPrefs.GetString("LanguageList"));
        Assert.True(PlayerPrefs.HasKey("LoadI2"));
    }
}
