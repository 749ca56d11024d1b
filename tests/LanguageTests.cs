/*
 * Checks language buttons, the flag component that applies a language, and localized lookups
 * against a small three-language table loaded fresh for each test. Buttons read the allowed list
 * from PlayerPrefs, and a chosen language is saved and the menu reloaded. Lookups fill parameters
 * from registered components and reshape right-to-left text on request.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 7, 9 and 10: language buttons and localized text through the I2 stand-in.</summary>
public class LanguageTests : SceneTest
{
    public LanguageTests()
    {
        // The Hebrew cell of Welcome is left empty; only Verse is used for the right-to-left
        // cases.
        LocalizationManager.LoadLanguageData(
            "Key,English,Vietnamese,Hebrew\n" +
            "Welcome,\"Welcome, {[NAME]}\",\"Chào, {[NAME]}\",\n" +
            "Verse,Verse 12,Câu 12,פסוק 12 של הספר\n");
        LocalizationManager.CurrentLanguage = "English";
        // Clearing parameter managers stops a parameter component registered in an earlier test
        // from filling tokens in this one.
        LocalizationManager.ParamManagers.Clear();
    }

    static ButtonLanguage LanguageButton(string language)
    {
        // Only the languages in this list give an enabled button; the one frame below lets the
        // button read it and set itself up.
        PlayerPrefs.SetString("LanguageList", "English,Vietnamese");
        ButtonLanguage button = new GameObject("Button").AddComponent<ButtonLanguage>();
        button.Title = "Tiếng Việt";
        button.Language = language;
        button.TextTitle = button.gameObject.AddComponent<Text>();
        button.MyButton = button.gameObject.AddComponent<Button>();
        PlayerLoop.Frame(0.1f);
        return button;
    }

    [Fact]
    public void ALanguageButtonSetsItsLanguageAndReloadsTheMenu()
    {
        ButtonLanguage button = LanguageButton("vietnamese");
        Assert.Equal("Tiếng Việt", button.TextTitle.text);
        Assert.True(button.MyButton.enabled);

        button.SetLanguage();
        // The saved preference keeps the casing it was given, while the current language takes the
        // table's casing, "Vietnamese".
        Assert.Equal("vietnamese", PlayerPrefs.GetString("Language"));
        Assert.Equal("Vietnamese", LocalizationManager.CurrentLanguage);
        Assert.Equal("Menu", ActiveScene);
    }

    [Fact]
    public void ALanguageNotInTheListIsGreyedAndDisabled()
    {
        ButtonLanguage button = LanguageButton("Spanish");
        // "Spanish" is not in the list, so the button is disabled and its title greyed to 0.5 with
        // alpha 0.2.
        Assert.False(button.MyButton.enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.2f), button.TextTitle.color);
    }

    [Fact]
    public void ABlankLanguageChangesNothing()
    {
        LanguageButton(" ").SetLanguage();
        Assert.False(PlayerPrefs.HasKey("Language"));
        Assert.Equal("English", LocalizationManager.CurrentLanguage);
        // No scene has been loaded in a fresh run, so an empty name shows the menu was never
        // reloaded.
        Assert.Equal("", ActiveScene);
    }

    [Theory]
    [InlineData("Hebrew", "Hebrew")]
    [InlineData("English (Canada)", "English (Canada)")]
    [InlineData("Klingon", "English")]
    public void SetLanguageAppliesAKnownLanguageRegionDropped(string language, string current)
    {
        SetLanguage setLanguage = new GameObject("Flag").AddComponent<SetLanguage>();
        setLanguage._Language = language;
        setLanguage.ApplyLanguage();
        Assert.Equal(current, LocalizationManager.CurrentLanguage);
    }

    class PlayerName : RegisterGlobalParameters
    {
        public override string GetParameterValue(string ParamName) => ParamName == "NAME" ? "Moses" : null;
    }

    [Fact]
    public void LocalizedTextFillsRegisteredParametersUntilDisabled()
    {
        PlayerName parameters = new GameObject("Parameters").AddComponent<PlayerName>();
        // The PlayerName component fills {[NAME]} as "Moses" once it exists, and keeps filling
        // after the switch to Vietnamese.
        Assert.Equal("Welcome, Moses", ScriptLocalization.Get("Welcome"));
        LocalizationManager.CurrentLanguage = "Vietnamese";
        Assert.Equal("Chào, Moses", ScriptLocalization.Get("Welcome", true));

        parameters.gameObject.SetActive(false);
        // With the component inactive, the token stays as written in the table, and an unknown key
        // gives null.
        Assert.Equal("Chào, {[NAME]}", ScriptLocalization.Get("Welcome"));
        Assert.Null(ScriptLocalization.Get("Missing"));
    }

    [Fact]
    public void RightToLeftTextIsFixedForDisplayWhenAsked()
    {
        LocalizationManager.CurrentLanguage = "hebrew";
        Assert.Equal("Hebrew", LocalizationManager.CurrentLanguage);
        // By default the text comes back reversed for display, and passing false gives it as
        // stored.
        Assert.Equal("רפסה לש 12 קוספ", ScriptLocalization.Get("Verse"));
        Assert.Equal("פסוק 12 של הספר", ScriptLocalization.Get("Verse", false));
        // Wrapping at 8 characters splits the verse into two lines, each reversed on its own; the
        // last flag also turns the digits, so 12 reads 21.
        Assert.Equal("12 קוספ\nרפסה לש", ScriptLocalization.Get("Verse", true, 8));
        Assert.Equal("21 קוספ\nרפסה לש", ScriptLocalization.Get("Verse", true, 8, true));
    }
}
