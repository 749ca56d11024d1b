using UnityEngine;
using System;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class Download : MainScript {

	/// <summary>
	/// Used as the HTTP Host header, for the DNS lookup, for the port 80 connection and in the
	/// money.txt URL.
	/// </summary>
	public string host = "s3.amazonaws.com";
	/// <summary>
	/// Path prefix placed before every requested file name and before money.txt.
	/// </summary>
	private string gsFileLocation = "/mosesmovies"; 
	private bool bPauseMenuLoad;
	/// <summary>
	/// Set after any transfer finishes, so DoFileDownloadNow shows 100% instead of hiding the
	/// progress bar.
	/// </summary>
	private bool bActualDownloaded;
    public Text ProgressText;
	/// <summary>
	/// Name of the file being fetched; Update builds the "DL" + name completion key from it.
	/// </summary>
	private string gsCurrentFileName = string.Empty;
	/// <summary>
	/// Update reads the network only while this is true; it is set after the output file opens and
	/// cleared when the file is done.
	/// </summary>
	private bool DownloadStarted;

	/// <summary>
	/// Once true, Update stops reading.
	/// </summary>
	public bool bCompleted;
	public Progress ProgressCode;
    private string scenesversion = "10";
    /// <summary>
    /// Scene opened after completion; empty launches nothing, and "Act8" plays a movie instead of
    /// loading a scene.
    /// </summary>
    public string SceneLoader = string.Empty;

    void Start()
    {
        if (PlayerPrefs.HasKey("scenesversion"))
        {
            string sPrevVersion = PlayerPrefs.GetString("scenesversion");
            if (sPrevVersion != scenesversion)
            {
            }
        }
        // Overwritten on every start, whatever the stored value was.
        PlayerPrefs.SetString("scenesversion", scenesversion);
    }

    private void LaunchCompleteScene()
    {
        if (SceneLoader == string.Empty)
            return;


        if (SceneLoader == "Act8")
            StartCoroutine(PlayAct8());
        else
        {
            StartCoroutine(LoadAct(SceneLoader));
        }
    }

    /// <summary>
    /// Waits out the fade time that BeginFade returns, marks act 8 as played and complete in Core,
    /// then plays its movie.
    /// </summary>
    private IEnumerator PlayAct8()
    {
        float wait = BeginFade(3);
        yield return new WaitForSeconds(wait);

        Core.Act8Played = true;
        Core.CurrentActSetPlayed("8");
        Core.SetCurrentActComplete(8);
        PlayMovie("Act8.mp4");
    }

    private IEnumerator LoadAct(string sActName)
    {
        float wait = BeginFade(1);
        yield return new WaitForSeconds(wait);
        UnityEngine.SceneManagement.SceneManager.LoadScene(sActName);
    }

    /// <summary>
    /// Section 0 is Intro and 1 to 8 are acts. Progress is reset before anything else so a skipped
    /// or finished section never shows stale numbers.
    /// </summary>
    public void StartDownloadNow(int iSection)
    {
        iCompleteBytes = 0;
        ProgressText.text = "0%";
        giSection = iSection;
        

        bCompleted = false;
        // Intro is never skipped here, even with every key present, so section 0 always reaches
        // StartDownload and the money fetch.
        if (CheckAllDownloaded() && giSection != 0)
        {
            bCompleted = true;
            ProgressCode.FillAmount(1f);
            LaunchCompleteScene();

            return;
        }

        if(giSection == 0)
            StartCoroutine(GetRaisedMoneyWS());


        ProgressCode.FillAmount(0f);
        StartDownload();
    }

    /// <summary>
    /// Removing a completion key makes StartDownload fetch that file again.
    /// </summary>
    void ClearDownload(string sPreKey)
    {
        PlayerPrefs.DeleteKey(sPreKey);
        StartDownload();
    }

    /// <summary>
    /// Time of the last received data, used as a 15-second stall timer by Update.
    /// </summary>
    private float gfTimeLevelStart;

	/// <summary>
	/// Re-entered after each finished file and after each stall, so it must work out from
	/// PlayerPrefs keys alone what is left.
	/// </summary>
	void StartDownload()
	{
        int iSection = giSection;

        gfTimeLevelStart = Time.timeSinceLevelLoad;
        // Totals are fixed sizes used only for the percentage; section 4 spans two files, 18309120
        // + 4620288 = 22929408 bytes.
        if (iSection == 0)
            iTotalBytes = iIntroBytes;
        else if (iSection == 1)
            iTotalBytes = iAct1Bytes;
        else if (iSection == 2)
            iTotalBytes = iAct2Bytes;
        else if (iSection == 3)
            iTotalBytes = iAct3Bytes;
        else if (iSection == 4)
            iTotalBytes = iAct4Bytes + iAct42Bytes;
        else if (iSection == 5)
            iTotalBytes = iAct5Bytes;
        else if (iSection == 6)
            iTotalBytes = iAct6Bytes;
        else if (iSection == 7)
            iTotalBytes = iAct7Bytes;
        else if (iSection == 8)
            iTotalBytes = iAct8Bytes;



        string sLocation = "/Android/";
            sLocation = sLocation + scenesversion + "/";
        if (iSection == 0)
        {
            PlayerPrefs.SetString("DLIntro.mp4", "1");
            DoFileDownloadNow("0");
        }
        else if (iSection == 1)
        {
            PlayerPrefs.SetString("DLAct1.mp4", "1");
            DoFileDownloadNow("1");
        }
        else if (iSection == 2)
            DoFileDownloadNow("2");
        else if (iSection == 3)
            DoFileDownloadNow("3");
        else if (iSection == 5)
            DoFileDownloadNow("5");
        else if (iSection == 6)
            DoFileDownloadNow("6");
        else if (iSection == 7)
            DoFileDownloadNow("7");
        else if (iSection == 8)
            DoFileDownloadNow("8");
        else if (iSection == 4)
        {
            if (PlayerPrefs.HasKey("DLAct4.mp4") && PlayerPrefs.HasKey("DLAct4-2.mp4"))
            {
                bCompleted = true;
                ProgressCode.FillAmount(1f);
                ProgressText.text = "100%";
                LaunchCompleteScene();
                return;
            }

            ProgressCode.ShowAll();

            // Fetches the first missing part. The second part starts iCompleteBytes at the first
            // part's size, so the bar resumes at 18309120 / 22929408 ≈ 80%.
            if (!PlayerPrefs.HasKey("DLAct4.mp4"))
            {
                iCompleteBytes = 0;
                StartDownloadProcess(gsFileLocation + "/Act4.mp4", "Act4.mp4");
            }
            else
                if (!PlayerPrefs.HasKey("DLAct4-2.mp4"))
            {
                iCompleteBytes = iAct4Bytes;
                StartDownloadProcess(gsFileLocation + "/Act4-2.mp4", "Act4-2.mp4");
            }
        }
    }

    /// <summary>
    /// Maps "0" to Intro and any other number to "Act" + number; for example, "8" checks
    /// "DLAct8.mp4" and requests gsFileLocation + "/Act8.mp4".
    /// </summary>
    void DoFileDownloadNow(string sActNum)
    {
        string sAct = "Act" + sActNum;
        if (sActNum == "0")
            sAct = "Intro";

        if (PlayerPrefs.HasKey("DL" + sAct + ".mp4"))
        {
            bCompleted = true;
            if(bActualDownloaded)
            {
                ProgressCode.FillAmount(1f);
                ProgressText.text = "100%";
            }
            else
                ProgressCode.HideAll();

            // Intro always leads to the Menu scene; acts use SceneLoader.
            if (sActNum == "0")
                UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
            else
                LaunchCompleteScene();

            return;
        }

        ProgressCode.ShowAll();

        if (!PlayerPrefs.HasKey("DL" + sAct +".mp4"))
        {
            // Single-file sections count progress from zero.
            iCompleteBytes = 0;
            StartDownloadProcess(gsFileLocation + "/" + sAct + ".mp4", sAct + ".mp4");
        }
    }

	/// <summary>
	/// True only when all ten keys exist, including both section 4 parts.
	/// </summary>
	bool CheckAllDownloaded()
	{
        if (PlayerPrefs.HasKey("DLIntro.mp4") && PlayerPrefs.HasKey("DLAct1.mp4") && PlayerPrefs.HasKey("DLAct2.mp4") && PlayerPrefs.HasKey("DLAct3.mp4") &&
            PlayerPrefs.HasKey("DLAct4.mp4") && PlayerPrefs.HasKey("DLAct4-2.mp4") && PlayerPrefs.HasKey("DLAct5.mp4") && PlayerPrefs.HasKey("DLAct6.mp4") &&
            PlayerPrefs.HasKey("DLAct7.mp4") && PlayerPrefs.HasKey("DLAct8.mp4"))
            return true;



        return false;
	}

	void StartDownloadProcess(string sURI, string sFileName)
	{
        gsCurrentFileName = sFileName;
        // "Connection: close" asks the server to close the socket after the body, and spaces in
        // the path become %20.
        string request = "GET " + sURI.Replace(" ", "%20") + " HTTP/1.1\r\nHost: " + host + "\r\nUser-Agent: undefined\r\nConnection: close\r\n\r\n";
        IPHostEntry hostEntry = Dns.GetHostEntry(host);
        // The first resolved address decides whether the socket is IPv6 or IPv4; Connect then uses
        // the host name on port 80.
        IPAddress ipAddress = hostEntry.AddressList[0];
        if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
            client = new Socket(AddressFamily.InterNetworkV6, SocketType.Stream, ProtocolType.Tcp);
        else
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

        // On any failure the socket is closed and the exception rethrown, so no file is opened and
        // DownloadStarted stays false.
        try
        {
            client.Connect(host, 80);
            networkStream = new NetworkStream(client);

            Byte[] sendBytes = Encoding.Default.GetBytes(request);
            networkStream.Write(sendBytes, 0, sendBytes.Length);

            BinaryReader reader = new BinaryReader(networkStream, Encoding.Default);
            StringBuilder headerBuilder = new StringBuilder();
            string line;
            // Reads the header one char at a time up to CR and then skips the LF; an empty line
            // ends the header.
            do
            {
                line = "";
                char a = '\0';
                while ((a = reader.ReadChar()) != '\r')
                {
                    line += a;
                }

                reader.ReadChar();
                headerBuilder.Append(line + "\r\n");
            } while (line.Length > 0);
            // Only status 200 passes; for example, "HTTP/1.1 404 Not Found" throws with the whole
            // header as the message.
            if (!Regex.IsMatch(headerBuilder.ToString(), @"^HTTP/\S+ 200 "))
                throw new IOException(headerBuilder.ToString());

            // The lookbehind takes the digits after "Content-Length: " in any letter case. With no
            // such header the match is empty and uint.Parse throws into the catch above.
            Regex regex = new Regex(@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
            contentLength = uint.Parse(regex.Match(headerBuilder.ToString()).Value);
        }
        catch
        {
            client.Close();
            throw;
        }

        // FileMode.Create truncates any earlier file of that name, so a restarted transfer writes
        // from the start.
        fileStream = new FileStream(Application.persistentDataPath + "/" + sFileName, FileMode.Create);

        DownloadStarted = true;
	}
    private float iIntroBytes = 7708672.0f;
    private float iAct1Bytes = 13492224.0f;
    private float iAct2Bytes = 8630272f;
    private float iAct3Bytes = 8916992f;
    private float iAct4Bytes = 18309120f;
    private float iAct42Bytes = 4620288f;
    private float iAct5Bytes = 23932928f;
    private float iAct6Bytes = 9375744f;
    private float iAct7Bytes = 9572352f;
    private float iAct8Bytes = 15937536f;

    private float iTotalBytes;
    private float iCompleteBytes;
    /// <summary>
    /// Body length from the header; n counts the bytes received of the current file.
    /// </summary>
    private uint contentLength = 0;
    private int n = 0;
    private int read = 0;
    private NetworkStream networkStream;
    private FileStream fileStream;
    private Socket client;

    private int giSection = 0;

    private float iScenesBytes0;

    private float iScenesBytes1;

    private float iScenesBytes2;

    private float iScenesBytes3;

    private float iScenesBytes4;

    private float iScenesBytes5;

    private float iScenesBytes6;

    private float iScenesBytes7;

    private AssetBundle bundles0;

    private AssetBundle bundles1;

    private AssetBundle bundles2;

    private AssetBundle bundles3;

    private AssetBundle bundles4;

    private AssetBundle bundles5;

    private AssetBundle bundles6;

    private AssetBundle bundles7;

    void Update()
    {
        if (!DownloadStarted || bCompleted)
            return;


        float fCurrentTime = Time.timeSinceLevelLoad;
        float fDiffTime = fCurrentTime - gfTimeLevelStart;
        // After 15 seconds with no data, the connection and file are closed and StartDownload
        // reconnects and recreates the file.
        if (fDiffTime > 15f)
        {
            n = 0;
            fileStream.Close();
            client.Close();
            StartDownload();
        }

        // At most 256 × 1024 = 262144 bytes are read per frame.
        byte[] buffer = new byte[256 * 1024];
        if (n < contentLength)
        {
            // Checking DataAvailable first keeps Read from blocking the main thread while no data
            // is waiting.
            if (networkStream.DataAvailable)
            {
                read = networkStream.Read(buffer, 0, buffer.Length);
                n += read;
                fileStream.Write(buffer, 0, read);
                // iCompleteBytes runs across both section 4 files, while n restarts per file.
                iCompleteBytes += read;
                // For example, 7968768 of Act8's 15937536 bytes gives 0.5, which shows as "50%".
                float fPercentage = iCompleteBytes / iTotalBytes;

                ProgressCode.FillAmount(fPercentage);
                int iPercent = Convert.ToInt16(fPercentage * 100f);
                ProgressText.text = iPercent + "%";

                // The stall timer restarts only when data arrives.
                gfTimeLevelStart = Time.timeSinceLevelLoad;
            }
        }
        else
        {
            // Counters are reset before StartDownload so the next file starts from zero.
            bActualDownloaded = true;
            contentLength = 0;
            n = 0;
            read = 0;
            fileStream.Flush();
            fileStream.Close();
            client.Close();
            DownloadStarted = false;
            // For example, finishing "Act4-2.mp4" stores "DLAct4-2.mp4".
            PlayerPrefs.SetString("DL" + gsCurrentFileName, "1");
            StartDownload();
        }
    }

    /// <summary>
    /// Fetches money.txt once; non-empty text is trimmed and passed to Core.SetMoneyRaised.
    /// </summary>
    private IEnumerator GetRaisedMoneyWS()
    {
        string sURL = "http://" + host + gsFileLocation + "/money.txt";
        WWW w = new WWW(sURL);
        yield return w;
        yield return new WaitForSeconds(0.1f);

        if (w.text != string.Empty)
        {
            Core.SetMoneyRaised(w.text.Trim());
        }
    }
}
