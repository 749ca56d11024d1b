/*
 * Fetches the movie files and scene asset bundles of one numbered section with a hand-built HTTPS
 * GET on a raw socket. Each file is written to the persistent data folder, and a "DL" plus file
 * name preference records that it finished. StartDownloadNow sets the section, and StartDownload
 * picks the section's first file that has no flag. StartDownloadProcess sends the request and
 * parses the header, then Update pulls the body frame by frame, moves the progress bar and calls
 * StartDownload again for the next file. A finished section 0 loads the four bundles and opens the
 * menu; other sections run LaunchCompleteScene.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.Security;
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading.Tasks;

using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Download2 : MainScript
{


    public string host = "s3.amazonaws.com";
    private string gsFileLocation = "/mosesmovies";
    /// <summary>
    /// Stored as the scenesversion preference and placed in the bundle path, so changing it clears
    /// the scene bundle flags in Start and fetches the bundles from a new folder.
    /// </summary>
    string scenesversion = "8";
    /// <summary>
    /// Read at the end of LoadInitScenes; while it is false, the Menu scene loads once all bundles
    /// are in.
    /// </summary>
    bool bPauseMenuLoad = false;
    string gsCurrentFileName = string.Empty;

    /// <summary>
    /// Set once any file body has been fully received. While it is false, LoadInitScenes moves the
    /// bar in fixed quarter steps with one-second pauses, and a finished section 1 hides the bar
    /// instead of filling it.
    /// </summary>
    bool bActualDownloaded = false;


    public Text ProgressText;

    /// <summary>
    /// True once the section is finished; Update reads nothing while it is set.
    /// </summary>
    public bool bCompleted = false;

    public Progress ProgressCode;

    private bool DownloadStarted = false;
    /// <summary>
    /// Body size taken from the Content-Length header of the current response.
    /// </summary>
    private uint contentLength;
    /// <summary>
    /// Body bytes received so far for the current file, compared against contentLength.
    /// </summary>
    private int n = 0;
    /// <summary>
    /// Size of the last completed read; a value above zero lets Update keep issuing reads without
    /// waiting for DataAvailable.
    /// </summary>
    private int read = 0;

    private NetworkStream networkStream;

    private SslStream sslStream;

    private FileStream fileStream;


    private Socket client;


    /// <summary>
    /// Expected total for the whole section and the bytes counted so far. Both are floats so that
    /// their ratio gives the bar fraction directly.
    /// </summary>
    float iTotalBytes = 0;
    float iCompleteBytes = 0;

    int giSection = 0;



    /// <summary>
    /// Expected sizes used only for progress: a section's total is the sum of its files, and each
    /// file starts counting from the sum of the files before it.
    /// </summary>
    float iIntroBytes = 7708672;
    float iAct1Bytes = 13492224;
    float iAct2Bytes = 8630272;
    float iAct3Bytes = 8916992;
    float iAct4Bytes = 18309120;
    float iAct42Bytes = 4620288;
    float iAct5Bytes = 23932928;
    float iAct6Bytes = 9375744;
    float iAct7Bytes = 9572352;
    float iAct8Bytes = 15937536;

    float iScenesBytes0 = 8000000;
    float iScenesBytes1 = 6000000;
    float iScenesBytes2 = 37000000;
    float iScenesBytes3 = 22000000;
    float iI2Bytes = 0;

    /// <summary>
    /// If the stored scenesversion differs from this build's value, the four scene bundle flags are
    /// dropped so that section 0 fetches the bundles again. The current value is stored in either
    /// case.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey("scenesversion"))
        {
            string sLocalVer = PlayerPrefs.GetString("scenesversion");
            if (sLocalVer != scenesversion)
            {
                PlayerPrefs.DeleteKey("DLscenes0.dat");
                PlayerPrefs.DeleteKey("DLscenes1.dat");
                PlayerPrefs.DeleteKey("DLscenes2.dat");
                PlayerPrefs.DeleteKey("DLscenes3.dat");
            }
        }

        PlayerPrefs.SetString("scenesversion", scenesversion);
    }

    /// <summary>
    /// Runs the scene named by SceneLoader once a section is finished. Act8 fades out and plays its
    /// movie, any other name fades out and loads that scene, and an empty name does nothing.
    /// </summary>
    void LaunchCompleteScene()
    {
        if (SceneLoader == string.Empty)
        {
            return;
        }


        if (SceneLoader == "Act8")
        {
            StartCoroutine(PlayAct8());
        }
        else
        {
            StartCoroutine(LoadAct(SceneLoader));
        }
    }
    /// <summary>
    /// Waits for the fade to end, marks act 8 as played and complete in Core, then plays Act8.mp4.
    /// </summary>
    IEnumerator PlayAct8()
    {
        float wait = BeginFade(3);
        yield return new WaitForSeconds(wait);
        Core.Act8Played = true;
        Core.CurrentActSetPlayed("8");

        Core.SetCurrentActComplete(8);
        PlayMovie("Act8.mp4");
    }

    IEnumerator LoadAct(string sActName)
    {
        float wait = BeginFade(1);
        yield return new WaitForSeconds(wait);
        SceneManager.LoadScene(sActName);

    }
    public string SceneLoader = string.Empty;
    /// <summary>
    /// Entry point for a section: resets the progress display, and goes straight to
    /// LaunchCompleteScene for a non-zero section when CheckAllDownloaded returns true. Section 0
    /// also starts the money and localization fetches, which run alongside the download.
    /// </summary>
    public void StartDownloadNow(int iSection)
    {

        iCompleteBytes = 0;
        ProgressText.text = "0%";



        giSection = iSection;
        bCompleted = false;

        if (CheckAllDownloaded() && giSection != 0)
        {
            bCompleted = true;
            ProgressCode.FillAmount(1);


            LaunchCompleteScene();

            return;
        }

        if (giSection == 0)
        {
            StartCoroutine(GetRaisedMoneyWS());
            StartCoroutine(GetLocalizeConfig());
        }
        ProgressCode.FillAmount(0);
        StartDownload();
    }

    /// <summary>
    /// Drops one file's flag, so the StartDownload that follows fetches that file again.
    /// </summary>
    void ClearDownload(string sPreKey)
    {
        PlayerPrefs.DeleteKey(sPreKey);
        StartDownload();
    }

    /// <summary>
    /// Loads the four scene bundles in order and skips any bundle already held. If a load returns
    /// null or throws, that file's flag is removed and the download restarts. The file is then
    /// fetched again, and this coroutine runs once more after it arrives.
    /// </summary>
    IEnumerator LoadInitScenes()
    {
        yield return new WaitForSeconds(0.1f);

        if (bundles0 == null)
        {
            try
            {

                bundles0 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes0.dat");
                if (bundles0 == null)
                {
                    ClearDownload("DLscenes0.dat");
                    yield break;
                }
            }
            catch
            {
                ClearDownload("DLscenes0.dat");
                yield break;
            }

        }



        // Without a real download, the bar still advances in quarter steps, one second apart.
        if (bActualDownloaded == false)
        {
            ProgressCode.FillAmount(0.25f);
            ProgressText.text = "25%";
            yield return new WaitForSeconds(1);

        }

        if (bundles1 == null)
        {
            try
            {

                bundles1 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes1.dat");
                if (bundles1 == null)
                {
                    ClearDownload("DLscenes1.dat");

                    yield break;
                }
            }
            catch
            {
                PlayerPrefs.DeleteKey("DLscenes1.dat");
                StartDownload();
                yield break;
            }

        }


        if (bActualDownloaded == false)
        {

            ProgressCode.FillAmount(0.50f);
            ProgressText.text = "50%";
            yield return new WaitForSeconds(1);

        }

        if (bundles2 == null)
        {
            try
            {

                bundles2 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes2.dat");
                if (bundles2 == null)
                {
                    ClearDownload("DLscenes2.dat");
                    yield break;
                }
            }
            catch
            {
                ClearDownload("DLscenes2.dat");
                yield break;
            }

        }




        if (bActualDownloaded == false)
        {

            ProgressCode.FillAmount(0.75f);
            ProgressText.text = "75%";
            yield return new WaitForSeconds(1);

        }
        if (bundles3 == null)
        {
            try
            {

                bundles3 = AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes3.dat");
                if (bundles3 == null)
                {
                    ClearDownload("DLscenes3.dat");
                    yield break;

                }
            }
            catch
            {
                ClearDownload("DLscenes3.dat");
                yield break;
            }

        }



        ProgressCode.FillAmount(1);
        ProgressText.text = "100%";
        bCompleted = true;


        // All four bundles are now held, so the Core flags are set; StartDownload checks them
        // before loading a bundle for sections 1 to 3.
        Core.AssetBundleLoaded1 = true;
        Core.AssetBundleLoaded2 = true;
        Core.AssetBundleLoaded3 = true;

        if (bActualDownloaded == false)
        {

            yield return new WaitForSeconds(1);


        }
        if (bPauseMenuLoad == false)
        {
            SceneManager.LoadScene("Menu");
        }

    }
    float gfTimeLevelStart;
    /// <summary>
    /// Resets the stall timer and sets the section's byte total. It then either finishes the
    /// section or starts the first file that lacks a flag, with iCompleteBytes set to the sizes of
    /// the files before it. Update calls it again after each file, so every call moves the section
    /// forward by at most one file.
    /// </summary>
    void StartDownload()
    {

        gfTimeLevelStart = Time.timeSinceLevelLoad;


        int iSection = giSection;




        if (iSection == 0)
        {
            iTotalBytes = iScenesBytes0 + iScenesBytes1 + iScenesBytes2 + iScenesBytes3;

        }
        else if (iSection == 1)
        {
            iTotalBytes = iIntroBytes + iAct1Bytes;
        }
        else if (iSection == 2)
        {
            // For example, section 2 totals 8630272 + 8916992 + 18309120 + 4620288 = 40476672
            // bytes.
            iTotalBytes = iAct2Bytes + iAct3Bytes + iAct4Bytes + iAct42Bytes;

        }
        else if (iSection == 3)
        {
            iTotalBytes = iAct5Bytes + iAct6Bytes + iAct7Bytes + iAct8Bytes;
        }
        else if (iSection == -1)
        {
            iTotalBytes = iI2Bytes;
        }

        // Scene bundles sit under a folder named after scenesversion; movie files are fetched from
        // gsFileLocation directly.
        string scenepart = "/Android/";
        scenepart += scenesversion + "/";

        if (iSection == 0)
        {
            if (PlayerPrefs.HasKey("DLscenes0.dat")
                && PlayerPrefs.HasKey("DLscenes1.dat")
                && PlayerPrefs.HasKey("DLscenes2.dat")
                && PlayerPrefs.HasKey("DLscenes3.dat")
            )
            {
                StartCoroutine(LoadInitScenes());
                return;
            }
            else
            {
                ProgressCode.ShowAll();


                // The != 0 tests skip any bundle whose expected size is zero. Otherwise the first
                // missing flag decides which file is fetched.
                if (!PlayerPrefs.HasKey("DLscenes0.dat") && iScenesBytes0 != 0)
                {
                    iCompleteBytes = 0;
                    StartDownloadProcess(gsFileLocation + scenepart + "scenes0.dat", "scenes0.dat");
                }
                else if (!PlayerPrefs.HasKey("DLscenes1.dat") && iScenesBytes1 != 0)
                {
                    // Example: with scenes0 done, the bar starts at 8000000 of 73000000, about
                    // 11%.
                    iCompleteBytes = iScenesBytes0;
                    StartDownloadProcess(gsFileLocation + scenepart + "scenes1.dat", "scenes1.dat");
                }
                else if (!PlayerPrefs.HasKey("DLscenes2.dat") && iScenesBytes2 != 0)
                {
                    iCompleteBytes = iScenesBytes0 + iScenesBytes1;
                    StartDownloadProcess(gsFileLocation + scenepart + "scenes2.dat", "scenes2.dat");
                }
                else if (!PlayerPrefs.HasKey("DLscenes3.dat") && iScenesBytes3 != 0)
                {
                    iCompleteBytes = iScenesBytes0 + iScenesBytes1 + iScenesBytes2;
                    StartDownloadProcess(gsFileLocation + scenepart + "scenes3.dat", "scenes3.dat");
                }

            }
        }
        else if (iSection == 1)
        {

            if (PlayerPrefs.HasKey("DLAct1.mp4")
                && PlayerPrefs.HasKey("DLIntro.mp4")
            )
            {
                bCompleted = true;
                // The bar is filled only if something was downloaded in this session; otherwise it
                // is hidden.
                if (bActualDownloaded == true)
                {
                    ProgressCode.FillAmount(1);
                    ProgressText.text = "100%";
                }
                else
                {
                    ProgressCode.HideAll();
                }

                // Loads the matching bundle if Core reports it as not loaded and its file flag
                // exists, then marks it loaded before the scene is launched.
                if (Core.AssetBundleLoaded1 == false && PlayerPrefs.HasKey("DLscenes1.dat"))
                {
                    AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes1.dat");
                    Core.AssetBundleLoaded1 = true;
                }
                LaunchCompleteScene();

                return;
            }
            else
            {
                ProgressCode.ShowAll();
                if (!PlayerPrefs.HasKey("DLIntro.mp4"))
                {
                    iCompleteBytes = 0;
                    StartDownloadProcess(gsFileLocation + "/Intro.mp4", "Intro.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct1.mp4"))
                {
                    iCompleteBytes = iIntroBytes;

                    StartDownloadProcess(gsFileLocation + "/Act1.mp4", "Act1.mp4");
                }
            }
        }
        else if (iSection == 2)
        {

            if (PlayerPrefs.HasKey("DLAct4-2.mp4")
                && PlayerPrefs.HasKey("DLAct2.mp4")
                && PlayerPrefs.HasKey("DLAct3.mp4")
                && PlayerPrefs.HasKey("DLAct4.mp4")
            )
            {
                bCompleted = true;
                ProgressCode.FillAmount(1);
                ProgressText.text = "100%";



                if (Core.AssetBundleLoaded2 == false && PlayerPrefs.HasKey("DLscenes2.dat"))
                {
                    AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes2.dat");
                    Core.AssetBundleLoaded2 = true;
                }

                LaunchCompleteScene();




                return;
            }
            else
            {
                ProgressCode.ShowAll();
                if (!PlayerPrefs.HasKey("DLAct2.mp4"))
                {
                    iCompleteBytes = 0;
                    StartDownloadProcess(gsFileLocation + "/Act2.mp4", "Act2.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct3.mp4"))
                {
                    iCompleteBytes = (iAct2Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act3.mp4", "Act3.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct4.mp4"))
                {
                    iCompleteBytes = (iAct2Bytes + iAct3Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act4.mp4", "Act4.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct4-2.mp4"))
                {
                    iCompleteBytes = (iAct2Bytes + iAct3Bytes + iAct4Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act4-2.mp4", "Act4-2.mp4");
                }
            }
        }
        else if (iSection == 3)
        {



            if (PlayerPrefs.HasKey("DLAct8.mp4")
                && PlayerPrefs.HasKey("DLAct5.mp4")
                && PlayerPrefs.HasKey("DLAct6.mp4")
                && PlayerPrefs.HasKey("DLAct7.mp4")
            )
            {
                bCompleted = true;
                ProgressCode.FillAmount(1);
                ProgressText.text = "100%";


                if (Core.AssetBundleLoaded3 == false && PlayerPrefs.HasKey("DLscenes3.dat"))
                {
                    AssetBundle.LoadFromFile(Application.persistentDataPath + "/scenes3.dat");
                    Core.AssetBundleLoaded3 = true;
                }

                LaunchCompleteScene();

                return;
            }
            else
            {
                ProgressCode.ShowAll();
                if (!PlayerPrefs.HasKey("DLAct5.mp4"))
                {
                    iCompleteBytes = 0;
                    StartDownloadProcess(gsFileLocation + "/Act5.mp4", "Act5.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct6.mp4"))
                {
                    iCompleteBytes = (iAct5Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act6.mp4", "Act6.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct7.mp4"))
                {
                    iCompleteBytes = (iAct5Bytes + iAct6Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act7.mp4", "Act7.mp4");
                }
                else if (!PlayerPrefs.HasKey("DLAct8.mp4"))
                {
                    iCompleteBytes = (iAct5Bytes + iAct6Bytes + iAct7Bytes);
                    StartDownloadProcess(gsFileLocation + "/Act8.mp4", "Act8.mp4");
                }
            }

        }
    }
    /// <summary>
    /// Returns true only when all fourteen preference keys listed here are present;
    /// StartDownloadNow uses the result to skip downloading for non-zero sections.
    /// </summary>
    private bool CheckAllDownloaded()
    {
        if (PlayerPrefs.HasKey("DLIntro.mp4")
            && PlayerPrefs.HasKey("DLAct1.mp4")
            && PlayerPrefs.HasKey("DLAct2.mp4")
            && PlayerPrefs.HasKey("DLAct3.mp4")
            && PlayerPrefs.HasKey("DLAct4.mp4")
            && PlayerPrefs.HasKey("DLAct4-2.mp4")
            && PlayerPrefs.HasKey("DLAct5.mp4")
            && PlayerPrefs.HasKey("DLAct6.mp4")
            && PlayerPrefs.HasKey("DLAct7.mp4")
            && PlayerPrefs.HasKey("DLAct8.mp4")
            && PlayerPrefs.HasKey("DLscenes0.mp4")
            && PlayerPrefs.HasKey("DLscenes1.mp4")
            && PlayerPrefs.HasKey("DLscenes2.mp4")
            && PlayerPrefs.HasKey("DLscenes3.mp4")
        )
        {
            return true;
        }
        return false;

    }

    /// <summary>
    /// Sends a GET over TLS on port 443 and reads the response header itself, leaving the body on
    /// sslStream for Update. A non-200 status or any other failure closes the socket and rethrows.
    /// On success the target file is created or truncated and DownloadStarted is set.
    /// </summary>
    private void StartDownloadProcess(string sURI, string sFileName)
    {
        gsCurrentFileName = sFileName;
        // Spaces in the path become %20, and Connection: close asks the server to end the
        // connection after this one response.
        string request = "GET " + sURI.Replace(" ", "%20") + " HTTP/1.1\r\n" +
                    "Host: " + host + "\r\n" +
                    "User-Agent: undefined\r\n" +
                    "Connection: close\r\n\r\n";
        IPHostEntry hostEntry = Dns.GetHostEntry(host);
        // The socket's address family follows the first DNS address, while Connect below is given
        // the host name rather than this address.
        IPAddress address = hostEntry.AddressList[0];

        if (address.AddressFamily == AddressFamily.InterNetworkV6)
        {//IPv6
            client = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
        }
        else
        {//IPv4
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }

        try
        {
            client.Connect(host, 443);

            networkStream = new NetworkStream(client);
            sslStream = new SslStream(networkStream, false);
            // Checks the server certificate against host before any request bytes are written.
            sslStream.AuthenticateAsClient(host);
            byte[] bytesToSend = System.Text.Encoding.Default.GetBytes(request);
            sslStream.Write(bytesToSend, 0, bytesToSend.Length);
            BinaryReader reader = new BinaryReader(sslStream, System.Text.Encoding.Default);
            string header = string.Empty; string line;
            // Each header line ends in CR LF: characters up to the CR are collected and the LF is
            // consumed. The loop stops on the empty line that ends the header.
            do
            {
                line = string.Empty;
                char c = default(char);
                while ((c = reader.ReadChar()) != '\r')
                {
                    line += c;
                }
                reader.ReadChar();
                header += line + "\r\n";
            } while (line.Length > 0);
            // The status line must carry 200; any other status, such as a redirect, is thrown with
            // the whole header as the message.
            if (!Regex.IsMatch(header, @"^HTTP/\S+ 200 "))
                throw new IOException(header);

            Regex contentLengthRegex = new Regex(@"(?<=Content-Length:\s)\d+",
                                   RegexOptions.IgnoreCase);
            // If no Content-Length header is found, uint.Parse receives an empty string and
            // throws, which the catch turns into a closed socket and a rethrow.
            contentLength = uint.Parse(contentLengthRegex.Match(header).Value);
        }
        catch
        {
            client.Close();
            throw;
        }

        fileStream = new FileStream(Application.persistentDataPath + "/" + sFileName, FileMode.Create);
        DownloadStarted = true;
    }
    AssetBundle bundles0, bundles1, bundles2, bundles3;
    // The transfer is read in blocks of up to 256 KB, one read at a time.
    byte[] buffer = new byte[262144];
    /// <summary>
    /// The single outstanding read, or null when none is in flight, so at most one ReadAsync uses
    /// buffer at a time.
    /// </summary>
    Task<int> pendingRead;

    /// <summary>
    /// Drives the active transfer. Each frame, at most one completed read is written to disk and
    /// counted toward progress. When n reaches contentLength, the file is closed and flagged, and
    /// StartDownload moves on to the next file.
    /// </summary>
    void Update()
    {


        if (DownloadStarted == true && bCompleted == false)
        {

            float fCurrentTime = Time.timeSinceLevelLoad;
            float fDiffTime = fCurrentTime - gfTimeLevelStart;
            // After more than 15 seconds without data the file is requested again from the start.
            if (fDiffTime > 15)
            {
                // Dropping pendingRead abandons any read in flight; StartDownload then starts the
                // same file from the beginning, because its flag is not set yet.
                n = 0;
                pendingRead = null;
                fileStream.Close();
                client.Close();
                StartDownload();
            }



            if (n < contentLength)
            {
                // Once a read has returned data, later frames read even without DataAvailable,
                // since TLS may already hold decrypted bytes in its buffer. The read is waited on
                // across frames, so a pause in the network does not hold a frame.
                if (pendingRead == null && (networkStream.DataAvailable || read > 0))
                    pendingRead = sslStream.ReadAsync(buffer, 0, buffer.Length);
                if (pendingRead != null && pendingRead.IsCompleted)
                {

                    // Result does not block here because the task has already completed; a failed
                    // read would rethrow from this line.
                    read = pendingRead.Result;
                    pendingRead = null;
                    n += read;
                    fileStream.Write(buffer, 0, read);


                    iCompleteBytes += read;
                    // Example: in section 1, with Intro done and 1000000 bytes of Act1 received,
                    // the fraction is (7708672 + 1000000) / 21200896, about 0.41.
                    float fPercentage = iCompleteBytes / iTotalBytes;

                    ProgressCode.FillAmount(fPercentage);

                    // Convert.ToInt16 rounds to the nearest whole number, with ties going to even,
                    // so 41.08 shows as 41%.
                    int iPercent = Convert.ToInt16(fPercentage * 100);

                    ProgressText.text = iPercent + "%";

                    // Each completed read resets the stall timer checked above.
                    gfTimeLevelStart = Time.timeSinceLevelLoad;
                }
            }
            else
            {
                // Resets the counters so the next file starts from zero, and closes the file and
                // the socket.
                bActualDownloaded = true;

                contentLength = 0;
                n = 0;
                read = 0;
                fileStream.Flush();
                fileStream.Close();
                client.Close();
                DownloadStarted = false;
                // The flag is stored before StartDownload runs, so that call treats this file as
                // present and picks the next one or finishes the section.
                PlayerPrefs.SetString("DL" + gsCurrentFileName, "1");

                StartDownload();

            }
        }
    }

    /// <summary>
    /// Fetches money.txt from the same host and passes its trimmed text to Core.SetMoneyRaised when
    /// the body is not empty.
    /// </summary>
    IEnumerator GetRaisedMoneyWS()
    {
        string sURL = "https://" + host + gsFileLocation + "/money.txt";
        WWW w = new WWW(sURL);
        yield return w;
        yield return new WaitForSeconds(0.1f);

        if (w.text != string.Empty)
        {
            Core.SetMoneyRaised(w.text.Trim());

        }
    }

    /// <summary>
    /// Expects localize.txt to hold caret-separated fields: a version, a size and a comma-separated
    /// language list. If the version differs from the stored LanguageVer, the I2 flags are dropped
    /// and the new list and version are saved; ButtonLanguage reads LanguageList to decide which
    /// buttons are enabled.
    /// </summary>
    IEnumerator GetLocalizeConfig()
    {
        string sURL = "https://" + host + gsFileLocation + "/localize.txt";
        WWW w = new WWW(sURL);
        yield return w;
        yield return new WaitForSeconds(0.1f);

        if (w.text != string.Empty)
        {
            string[] aLocalize = w.text.Trim().Split("^".ToCharArray());
            // With fewer than three fields, the array indexing throws and the coroutine stops
            // without saving anything.
            string LanguageVer = aLocalize[0];
            string I2Size = aLocalize[1];
            string LanguageList = aLocalize[2];



            if (LanguageVer != PlayerPrefs.GetString("LanguageVer"))
            {
                PlayerPrefs.DeleteKey("LoadI2");
                PlayerPrefs.DeleteKey("DLI2.dat");


                PlayerPrefs.SetString("LanguageList", LanguageList);
                PlayerPrefs.SetString("LanguageVer", LanguageVer);

            }
        }


    }

}
