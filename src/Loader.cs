/*
 * Stores a fixed comma-separated language list under "LanguageList" in PlayerPrefs, keeps the
 * screen from sleeping, then starts the downloader with 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Loader : MonoBehaviour
{
    public Download Downloader;
    void Start()
    {
        PlayerPrefs.SetString("LanguageList", "English,Vietnamese,Spanish,Hebrew,Italian,Portuguese,Chinese (Simplified),Chinese (Traditional)");


        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Downloader.StartDownloadNow(0);

    }



    // Update is called once per frame
    void Update()
    {

    }
}
