/*
 * Runs the scene scripts on game objects for a frame or a few, and calls Core's static methods as
 * game code would. Core keeps its state in static fields and in PlayerPrefs, so first-run seeding,
 * saved languages, act progress and ad flags are all set up here through those calls. Input is fed
 * as screen points that map onto world-space colliders through the main camera. Most tests assert
 * on shared engine state such as the active scene, Time.timeScale, AudioListener.pause and GUI
 * drawing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 8 and 11 to 22: scene scripts on game objects, and Core as game code calls it.</summary>
public class SceneJobTests : SceneTest
{
    static T Put<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    // A pickable object at a world point; the camera at the origin, size 5, over 1280 by 720.
    static GameObject Pickable(string name, float x, float y)
    {
        BoxCollider2D collider = Put<BoxCollider2D>(name);
        collider.transform.position = new Vector3(x, y);
        return collider.gameObject;
    }

    /// <summary>
    /// Turns a world point into a screen point for the default camera: an orthographic size of 5
    /// over 720 pixels is 72 pixels per unit around the centre (640, 360). For example, (2, -3)
    /// maps to (784, 144).
    /// </summary>
    static Vector3 ScreenPoint(float x, float y) => new Vector3(640f + x * 72f, 360f + y * 72f);

    [Fact]
    public void PlayerLanguageIsTheSystemOneSavedOnce()
    {
        Application.systemLanguage = SystemLanguage.Vietnamese;
        bool reload = false;
        // The first call saves the system language and sets reload to true.
        Assert.Equal("Vietnamese", Core.GetPlayerLanguage(ref reload));
        Assert.True(reload);

        Application.systemLanguage = SystemLanguage.English;
        reload = false;
        // The saved language now wins over the new system language, and reload stays false.
        Assert.Equal("Vietnamese", Core.GetPlayerLanguage(ref reload));
        Assert.False(reload);
    }

    [Fact]
    public void AnotherSystemLanguageIsSavedAsEnglish()
    {
        Application.systemLanguage = SystemLanguage.French;
        bool reload = false;
        Assert.Equal("English", Core.GetPlayerLanguage(ref reload));
        Assert.Equal("English", PlayerPrefs.GetString("Language"));
    }

    [Fact]
    public void CharityPlaysTheLanguagesAnimationOnce()
    {
        I2.Loc.LocalizationManager.CurrentLanguage = "Vietnamese";
        Charity charity = Put<Charity>("Charity");
        charity.Anim = charity.gameObject.AddComponent<Animator>();
        // One frame starts the animation named by the current language.
        Frames(1);
        Assert.Equal("Vietnamese", charity.Anim.playing);

        I2.Loc.LocalizationManager.CurrentLanguage = "English";
        charity.Anim.playing = null;
        // With the animation cleared and the language changed, another frame starts nothing, so it
        // plays only the first time.
        Frames(1);
        Assert.Null(charity.Anim.playing);
    }

    [Fact]
    public void CreditsGoBackToTheMenuAfterFiveSeconds()
    {
        SceneManager.LoadScene("Credits");
        Put<Credit>("Credit");
        Frames(1);
        // After 0.1 and then 4.9 seconds the scene is still Credits; one more 0.2-second frame
        // moves it to Menu.
        Frames(1, 4.9f);
        Assert.Equal("Credits", ActiveScene);
        Frames(1, 0.2f);
        Assert.Equal("Menu", ActiveScene);
    }

    // A help overlay of the given pages, with its Next and Done buttons as pickable objects.
    static Help HelpOverlay(int pages)
    {
        // Picking the Next and Done buttons from screen points needs a main camera.
        Put<Camera>("Main Camera");
        Help help = Put<Help>("Help");
        help.gameObject.AddComponent<SpriteRenderer>();
        help.TotalFrames = pages;
        help.SpriteHelpBlank = new Sprite();
        help.SpriteHelp1 = new Sprite();
        help.SpriteHelp2 = new Sprite();
        help.ButtonNext = Pickable("ButtonNext", 2f, -3f);
        help.ButtonDone = Pickable("ButtonDone", -2f, -3f);
        // One frame lets the overlay run its start-up before StartHelp is called.
        Frames(1);
        return help;
    }

    [Fact]
    public void HelpStepsItsPagesAndWrapsThenDoneHidesIt()
    {
        Help help = HelpOverlay(2);
        SpriteRenderer page = help.GetComponent<SpriteRenderer>();
        help.StartHelp();
        Assert.Same(help.SpriteHelp1, page.sprite);
        Assert.True(help.ButtonNext.activeSelf && help.ButtonDone.activeSelf);
        // Showing help pauses both time and audio.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);

        Input.PressMouse(ScreenPoint(2f, -3f));
        Frames(1);
        Assert.Same(help.SpriteHelp2, page.sprite);
        // A touch on Next from page 2 of 2 wraps back to page 1.
        Input.BeginTouch(ScreenPoint(2f, -3f));
        Frames(1);
        Assert.Same(help.SpriteHelp1, page.sprite);

        // Pressing Done blanks the page, hides both buttons and resumes time and audio.
        Input.PressMouse(ScreenPoint(-2f, -3f));
        Frames(1);
        Assert.Same(help.SpriteHelpBlank, page.sprite);
        Assert.False(help.ButtonNext.activeSelf || help.ButtonDone.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void OnePageHelpShowsNoNext()
    {
        Help help = HelpOverlay(1);
        help.StartHelp();
        Assert.False(help.ButtonNext.activeSelf);
        Assert.True(help.ButtonDone.activeSelf);
    }

    [Fact]
    public void FirstPlayerStatSeedsAndLaterOnesRead()
    {
        // The first call seeds progress at act 1 and returns true.
        Assert.True(Core.GetPlayerStat());
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentAct"));
        Assert.True(PlayerPrefs.HasKey("Act1"));

        Core.CurrentActSetPlayed("2");
        // Writing Act3 straight into PlayerPrefs does not count as playing act 3, as the last
        // assert shows.
        PlayerPrefs.SetInt("Act3", 2);
        Core.SetCurrentActComplete(4);
        Core.SetCurrentActComplete(2);
        Core.iCurrentAct = 1;
        Assert.False(Core.GetPlayerStat());
        Assert.True(Core.InitLoad);
        // The current act becomes 5, read back from the saved completions and not from the 1 set
        // just before.
        Assert.Equal(5, Core.iCurrentAct);
        Assert.True(Core.Act2PlayedR && Core.CurrentActPlayed("2"));
        Assert.False(Core.Act3PlayedR || Core.CurrentActPlayed("3"));
    }

    [Fact]
    public void TouchPickingNamesTheObjectUnderAPressATouchWinning()
    {
        Put<Camera>("Main Camera");
        Pickable("Moses", 0f, 0f);
        Pickable("Staff", 3f, 1f);
        Assert.Equal("", Core.GetTouchSprite());

        Input.PressMouse(ScreenPoint(0f, 0f));
        Assert.Equal("Moses", Core.GetTouchSprite());
        Input.BeginTouch(ScreenPoint(3f, 1f));
        // While the mouse is still pressed, a touch on Staff takes precedence over the mouse on
        // Moses.
        Assert.Equal("Staff", Core.GetTouchSprite());
        Frames(1);

        // (-5, 2) is on screen but over no collider, so picking gives an empty name.
        Input.PressMouse(ScreenPoint(-5f, 2f));
        Assert.Equal("", Core.GetTouchSprite());
    }

    // A scene script deriving from MainScript, in the given scene.
    static MainScript SceneScript(string scene)
    {
        SceneManager.LoadScene(scene);
        MainScript script = Put<MainScript>("Scene");
        script.fadeTexture = new Texture2D();
        return script;
    }

    [Fact]
    public void TheFadeMovesByItsSpeedAndALoadedLevelFadesIn()
    {
        MainScript script = SceneScript("Act2");
        // After 0.5 seconds the fade-in has drawn the texture at alpha 1 - 0.5 × 0.5 = 0.75, so it
        // moves 0.5 per second.
        Frames(1, 0.5f);
        Assert.Same(script.fadeTexture, GUI.drawnTexture);
        Assert.Equal(0.75f, GUI.color.a);

        // BeginFade returns that speed, 0.5; fading out for 0.2 seconds raises alpha to 0.75 + 0.1
        // = 0.85.
        Assert.Equal(0.5f, script.BeginFade(1));
        Frames(1, 0.2f);
        Assert.Equal(0.85f, GUI.color.a, 3);
        SceneManager.LoadScene("Act3");
        Frames(1, 0.2f);
        // Loading Act3 turns the fade back in from where it stood: 0.85 - 0.1 = 0.75.
        Assert.Equal(0.75f, GUI.color.a, 3);
    }

    [Theory]
    [InlineData("Loader")]
    [InlineData("Menu")]
    public void NoFadeInTheLoaderNorInTheMenuWithoutGui(string scene)
    {
        SceneScript(scene);
        Frames(1, 0.5f);
        Assert.Null(GUI.drawnTexture);
    }

    [Fact]
    public void PauseTogglesTimeAndAudio()
    {
        MainScript script = Put<MainScript>("Scene");
        // PauseGame toggles and returns whether the game is now paused.
        Assert.True(script.PauseGame());
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.False(script.PauseGame());
        Assert.Equal(1f, Time.timeScale);

        script.PauseGameForce();
        Assert.True(AudioListener.pause);
        script.ContinueGameForce();
        Assert.False(AudioListener.pause);
        // The forced pause and continue leave the game unpaused, so the next toggle pauses again.
        Assert.True(script.PauseGame());
    }

    [Fact]
    public void SoundCheckMutesBackgroundSourcesApartFromEffects()
    {
        // Sources on these three names count as background music; "Splash" stands for a sound
        // effect.
        AudioSource[] background = { Put<AudioSource>("_GM Script"), Put<AudioSource>("BGSound"), Put<AudioSource>("Audio Bg") };
        AudioSource effect = Put<AudioSource>("Splash");
        Core.SoundBG = false;
        Core.SoundSFX = true;
        Put<MainScript>("Scene").SoundCheck();
        // Core's static flag is set back right after the call; the asserts below read the mutes
        // SoundCheck already set.
        Core.SoundBG = true;

        Assert.All(background, source => Assert.True(source.mute));
        Assert.False(effect.mute);
    }

    [Fact]
    public void PlayMovieRemembersTheScene()
    {
        MainScript script = SceneScript("Act5");
        script.PlayMovie("Act5.mp4");
        Assert.Equal("Act5.mp4", Core.sMovieToPlay);
        // The current scene is kept so the game can come back to it after the movie.
        Assert.Equal("Act5", Core.AdReturnScene);
        Assert.Equal("MoviePlayer", ActiveScene);
    }

    [Fact]
    public void AdFlagsAndLevels()
    {
        MainScript script = Put<MainScript>("Scene");
        script.ShowAd();
        Assert.True(Core.PlayAds);
        script.ShowAdReal();
        Assert.False(Core.PlayAds);
        script.LoadLevelAd("Act6");
        Assert.True(Core.PlayAds);
        Assert.Equal("Act6", ActiveScene);

        // Storing false writes the string "0", while GetPlayAd still gives true.
        Core.SetPlayAd(false);
        Assert.Equal("0", PlayerPrefs.GetString("PlayAd"));
        Assert.True(Core.GetPlayAd());
    }

    [Fact]
    public void ScreenInfoGivesTheCamerasBorders()
    {
        Put<Camera>("Main Camera").transform.position = new Vector3(1f, 2f);
        MainScript script = Put<MainScript>("Scene");
        script.GetScreenInfo();
        Assert.Equal(1280, script.iMainScreenWidth);
        // With the camera at (1, 2) and size 5, the top border is 2 + 5 = 7 and the bottom 2 - 5 =
        // -3.
        Assert.Equal(7f, script.fMainTopBorder);
        Assert.Equal(-3f, script.fMainBottomBorder);
        // Half the width is 5 × 1280 / 720 = 80/9, about 8.889, on each side of x = 1.
        Assert.Equal(1f + 80f / 9f, script.fMainRightBorder, 4);
        Assert.Equal(1f - 80f / 9f, script.fMainLeftBorder, 4);
    }

    [Fact]
    public void MarkerLayersByDepth()
    {
        Marker marker = Put<Marker>("Marker");
        marker.transform.position = new Vector3(0f, 1.5f);
        Frames(1);
        // One frame lets the marker set its layer from its height; at y 1.5 that layer is 9985.
        Assert.Equal(9985, marker.YLayer);
    }
}
