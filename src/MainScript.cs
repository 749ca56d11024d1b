/*
 * Draws a full-screen fade overlay in OnGUI, pauses and resumes play through Time.timeScale and
 * AudioListener.pause, mutes audio sources from the Core sound flags, and records state in Core
 * before loading scenes. BeginFade and OnLevelWasLoaded only set the fade direction; OnGUI then
 * moves alpha toward 0 or 1 on each repaint. gbPauseGame tracks the paused state that the three
 * pause methods share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class MainScript : MonoBehaviour
{
    public Texture2D fadeTexture;
    public int iMainScreenWidth;
    public int iMainScreenHeight;

    public float fMainTopBorder;
    public float fMainBottomBorder;
    public float fMainRightBorder;
    public float fMainLeftBorder;
    bool gbPauseGame;
    protected bool gNoGui = true;
    public float fadeSpeed = 0.5f;
    int drawDepth = -1000;
    float alpha = 1.0f;
    int fadeDir = -1;

    public void GetScreenInfo()
    {
        iMainScreenWidth = Screen.width;
        iMainScreenHeight = Screen.height;
        // The borders are the main camera's world coordinates for the screen edges. This needs a
        // camera tagged MainCamera, since Camera.main is null without one.
        fMainTopBorder = Camera.main.ScreenToWorldPoint(new Vector3(0f, iMainScreenHeight)).y;
        fMainBottomBorder = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f)).y;
        fMainRightBorder = Camera.main.ScreenToWorldPoint(new Vector3(iMainScreenWidth, 0f)).x;
        fMainLeftBorder = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f)).x;
    }

    void OnGUI()
    {


        // gNoGui starts true and nothing here changes it, so the Menu and Loader scenes never draw
        // the overlay. Zeroing alpha means the next scene starts clear unless a fade toward 1 is
        // running.
        if ((gNoGui && SceneManager.GetActiveScene().name == "Menu") || SceneManager.GetActiveScene().name == "Loader")
        {
            alpha = 0f;
            return;
        }


        if (fadeTexture == null)
        {
            return;
        }

        // fadeDir -1 clears the overlay and 1 covers the screen. At speed 0.5 a full fade takes 2
        // seconds. It uses Time.deltaTime, so the fade stalls while timeScale is 0. It moves once a
        // frame, on the repaint, though OnGUI is called for each GUI event.
        if (Event.current.type == EventType.Repaint)
            alpha += fadeDir * fadeSpeed * Time.deltaTime;
        // Clamping holds alpha at 0 or 1 once a fade ends, so reversing direction starts moving at
        // once.
        alpha = Mathf.Clamp01(alpha);

        if (alpha == 0f)
        {
            return;
        }
        GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
        // A lower depth draws on top, so -1000 puts the overlay over GUI with a higher depth.
        GUI.depth = drawDepth;

        try
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
        }
        catch
        {

        }
    }
    /// <summary>
    /// Returns fadeSpeed, not a duration; a full fade lasts 1/fadeSpeed seconds.
    /// </summary>
    public float BeginFade(int iDirection)
    {
        fadeDir = iDirection;

        return (fadeSpeed);
    }

    void OnLevelWasLoaded()
    {
        BeginFade(-1);
    }

    /// <summary>
    /// Toggles the pause and returns the new state, true when paused.
    /// </summary>
    public bool PauseGame()
    {
        if (!gbPauseGame)
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
            gbPauseGame = true;
        }
        else
        {
            Time.timeScale = 1;
            AudioListener.pause = false;
            gbPauseGame = false;
        }
        return (gbPauseGame);
    }

    /// <summary>
    /// The forced versions also set gbPauseGame, so a later PauseGame call toggles from the right
    /// state.
    /// </summary>
    public void PauseGameForce()
    {
        Time.timeScale = 0;
        AudioListener.pause = true;
        gbPauseGame = true;
    }

    public void ContinueGameForce()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        gbPauseGame = false;
    }

    public void SoundCheck()
    {
        // Sources named "_GM Script", "Audio Bg" or any casing of "bgsound" follow Core.SoundBG;
        // every other source follows Core.SoundSFX. Only sources present at the call are changed.
        AudioSource[] aObjs = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        for (int i = 0; i < aObjs.Length; i++)
        {
            if (aObjs[i].name == "_GM Script" || aObjs[i].name.ToLower() == "bgsound" || aObjs[i].name == "Audio Bg")
            {

                if (Core.SoundBG)
                {
                    aObjs[i].mute = false;
                }
                else
                {
                    aObjs[i].mute = true;
                }
            }
            else
            {
                if (Core.SoundSFX)
                {
                    aObjs[i].mute = false;
                }
                else
                {
                    aObjs[i].mute = true;
                }
            }
        }
    }

    public void ShowAd()
    {
        Core.PlayAds = true;
    }

    public void ShowAdReal(string zone = "")
    {
        Core.PlayAds = false;
    }

    public IEnumerator checkInternetConnection(System.Action<bool> action)
    {
        yield return new WaitForSeconds(1f);
    }

    public void LoadLevelAd(string sLevel)
    {


        ShowAd();
        // The flag is set before the load so it is already in place when the new scene starts.
        SceneManager.LoadScene(sLevel);
    }

    public IEnumerator CheckInternetValid()
    {

        yield return new WaitForSeconds(1f);
    }



    public void PlayMovie(string sClip)
    {
        Core.sMovieToPlay = sClip;
        // The clip and the current scene name go into Core before MoviePlayer loads.
        Core.AdReturnScene = SceneManager.GetActiveScene().name;

        SceneManager.LoadScene("MoviePlayer");
    }
}
