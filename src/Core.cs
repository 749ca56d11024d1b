/*
 * Holds game-wide static state (asset bundle flags, per-act played flags, sound and ad switches,
 * current act) and wraps PlayerPrefs storage of progress, language and a money string.
 * GetPlayerStat seeds or reloads progress, and the act methods read and write the same "ActN" and
 * "CurrentAct" keys.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class Core : MonoBehaviour {

	public static bool AssetBundleLoaded0 = false;
	public static bool AssetBundleLoaded1 = false;
	public static bool AssetBundleLoaded2 = false;
	public static bool AssetBundleLoaded3 = false;
	public static bool AssetBundleLoaded4 = false;
	public static bool AssetBundleLoaded5 = false;
	public static bool AssetBundleLoaded6 = false;
	public static bool AssetBundleLoaded7 = false;
	public static bool InitLoad = false;

	public static bool Act1Played = false;
	public static bool Act2Played = false;
	public static bool Act3Played = false;
	public static bool Act4Played = false;
	public static bool Act5Played = false;
	public static bool Act6Played = false;
	public static bool Act7Played = false;
	public static bool Act8Played = false;

	public static bool Act1PlayedR = false;
	public static bool Act2PlayedR = false;
	public static bool Act3PlayedR = false;
	public static bool Act4PlayedR = false;
	public static bool Act5PlayedR = false;
	public static bool Act6PlayedR = false;
	public static bool Act7PlayedR = false;
	public static bool Act8PlayedR = false;

	public static bool OrginalLoad;

	public static int iCurrentActStartPercentage = 0;

	public static bool PlayAds = false;
	public static bool SkipMovie = false;
	public static bool PlayInitAnnounce = false;
	public static bool PlayForceAd = false;

	public static bool SoundSFX = true;
	public static bool SoundBG = true;

	public static int iCurrentAct = 1;

	public static string AdReturnScene = string.Empty;
	public static string sMovieToPlay = string.Empty;

	/// <summary>
	/// Casts a zero-length 2D ray at the pointer's world point, so only a collider containing that
	/// point counts. The mouse is checked first, then each newly began touch, and a later hit
	/// overwrites an earlier one. Returns empty when nothing was hit.
	/// </summary>
	public static string GetTouchSprite()
	{
		string sSprite = string.Empty;
		
		if (Input.GetMouseButtonDown (0)) {
			Vector2 fingerPos = new Vector2 (Input.mousePosition.x, Input.mousePosition.y);
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (fingerPos), Vector2.zero);
			if (hit) {
				sSprite = hit.transform.gameObject.name;
			}
		}
		
		for (int i = 0; i < Input.touchCount; i++) {
			if (Input.GetTouch(i).phase == TouchPhase.Began) {
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position), Vector2.zero);
				if (hit) {
					sSprite = hit.transform.gameObject.name;
				}
			}
		}
		return sSprite;
	}


	public static string GetMoneyRaised()
	{
		// The first call stores an empty value under the key.
		if (!PlayerPrefs.HasKey ("MoneyRaised")) {
			PlayerPrefs.SetString("MoneyRaised", string.Empty);
		}
		return PlayerPrefs.GetString ("MoneyRaised");
	}
	public static void SetMoneyRaised(string sAmount)
	{
		PlayerPrefs.SetString ("MoneyRaised", sAmount);
	}

	/// <summary>
	/// bReloadMenu is only ever set to true, on the first call when no language is stored. Any
	/// system language other than English or Vietnamese is saved as "English".
	/// </summary>
	public static string GetPlayerLanguage(ref bool bReloadMenu)
	{
		if (!PlayerPrefs.HasKey ("Language")) {
			bReloadMenu = true;
			string sLanguage = Application.systemLanguage.ToString();
			string sActualLanguage = "English";
			switch (sLanguage.ToLower())
			{
			case "english":
				sActualLanguage = "English";
				break;
			case "vietnamese":
				sActualLanguage = "Vietnamese";
				break;
			default:
				break;
			}
			PlayerPrefs.SetString("Language",sActualLanguage);
			return PlayerPrefs.GetString ("Language");
		}
		return PlayerPrefs.GetString ("Language");
	}

	/// <summary>
	/// Clears Act1Played..Act8Played on every call. On first launch it writes the "Intro" marker,
	/// zeroes the act keys, sets the current act to 1 and returns true without touching the R
	/// flags. Otherwise it sets InitLoad, loads CurrentAct and returns false.
	/// </summary>
	public static bool GetPlayerStat()
	{
		Act1Played = false;
		Act2Played = false;
		Act3Played = false;
		Act4Played = false;
		Act5Played = false;
		Act6Played = false;
		Act7Played = false;
		Act8Played = false;

		if (!PlayerPrefs.HasKey ("Intro")) {
			PlayerPrefs.SetString("Intro","1");
			for(int i = 1; i < 8 ; i++)
			{
				PlayerPrefs.SetInt("Act"+i.ToString(),0);
			}
			iCurrentAct = 1;
			PlayerPrefs.SetInt("CurrentAct",1);
			return true;
		}
		
		InitLoad = true;
		iCurrentAct = PlayerPrefs.GetInt("CurrentAct");
		for(int i = 1; i < 9 ; i++)
		{
			// A stored 1 sets the act's R flag; any other value, including a missing key read as
			// 0, clears it.
			if(PlayerPrefs.GetInt("Act"+i.ToString()) == 1)
			{
				switch(i)
				{
				case 1: Act1PlayedR = true; break;
				case 2: Act2PlayedR = true; break;
				case 3: Act3PlayedR = true; break;
				case 4: Act4PlayedR = true; break;
				case 5: Act5PlayedR = true; break;
				case 6: Act6PlayedR = true; break;
				case 7: Act7PlayedR = true; break;
				case 8: Act8PlayedR = true; break;
				default:break;
				}
			}
			else
			{
				switch(i)
				{
				case 1: Act1PlayedR = false; break;
				case 2: Act2PlayedR = false; break;
				case 3: Act3PlayedR = false; break;
				case 4: Act4PlayedR = false; break;
				case 5: Act5PlayedR = false; break;
				case 6: Act6PlayedR = false; break;
				case 7: Act7PlayedR = false; break;
				case 8: Act8PlayedR = false; break;
				}
			}
		}
		return false;
	}

	public static void SetPlayAd(bool bPlayAd)
	{
		if (bPlayAd) {
			PlayerPrefs.SetString("PlayAd","1");
		}
		else{
			PlayerPrefs.SetString("PlayAd","0");
		}
	}

	public static bool GetPlayAd()
	{
		return true;
	}

	public static bool CurrentActPlayed(string sActNumber)
	{

		// The key is "Act" plus the argument, so "3" reads "Act3".
		if(PlayerPrefs.GetInt("Act"+sActNumber) == 1)
		{
			return true;
		}
		return false;
	}
	public static void CurrentActSetPlayed(string sActNumber)
	{
		
		PlayerPrefs.SetInt("Act"+sActNumber,1);
	}

	/// <summary>
	/// Only moves forward: completing act 2 while iCurrentAct is 4 gives 3, which is ignored, while
	/// completing act 4 moves it to 5.
	/// </summary>
	public static void SetCurrentActComplete(int iCurrentActComplete)
	{
		int newAct = iCurrentActComplete + 1;
		if (newAct > iCurrentAct) {
			iCurrentAct = newAct;
		}
		PlayerPrefs.SetInt ("CurrentAct", iCurrentAct);
	}
}
