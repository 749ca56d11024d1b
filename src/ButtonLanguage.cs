/*
 * A language-selection button: on start it enables itself only if its Language appears, ignoring
 * case, in the comma-separated LanguageList preference, and greys out its label otherwise. When
 * invoked, it stores the language, applies it to the localization manager and loads the Menu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UnityEngine.SceneManagement;


public class ButtonLanguage : MonoBehaviour
{
    public bool Enable = false;
    public string Title = "";
    public string Language = "";
    public Text TextTitle;
    public Button MyButton;
    // Use this for initialization


    void Start()
    {
        // An absent LanguageList comes back as an empty string, which splits into one empty entry,
        // so only an empty Language would match it.
        string[] saLanguageList = PlayerPrefs.GetString("LanguageList").Split(",".ToCharArray());

        for (int i = 0; i < saLanguageList.Length; i++)
        {
            if (saLanguageList[i].ToLower() == Language.ToLower())
            {
                Enable = true;
                break;
            }
        }



        TextTitle.text = Title;
        MyButton.enabled = Enable;

        if (!Enable)
        {
            TextTitle.color = new Color(0.5f, 0.5f, 0.5f, 0.2f);
        }

    }

    // Update is called once per frame
    void Update()
    {



    }

    public void SetLanguage()
    {
        // A blank or whitespace-only Language leaves the preference, the current language and the
        // scene unchanged.
        if (Language.Trim() != "")
        {
            PlayerPrefs.SetString("Language", Language);

            I2.Loc.LocalizationManager.CurrentLanguage = Language;

            SceneManager.LoadScene("Menu");
        }
    }

}
