/*
 * Holds the game's shared static state (game and popup state, level, helmets, sound, unlock and
 * sign-in flags) and serves localized strings. resetHelmets derives the helmet allowance from the
 * level and adds purchased helmets. GetText loads a tab-separated translations resource on first
 * use and reads the column picked from the system language.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public static class GameManager {
	public enum GameState {Splash=0, Start=1, Pause=2, Play=3, Win=4, Dying=5, Die=6, StartGame=7}
	public static GameState currentGameState;
	public enum PopupState {Open, Closed}
	public static PopupState currentPopupState = PopupState.Closed;

	public static int helmetCount;

	public static int currentLevel = 1;
	public static int levelsPerHelmet = 7;

	public enum AdmobState {Loaded, Opened, Failed, Closed}

	public static bool doGooglePlayAutoSignin;
	public static bool doFacebookAutoSignin;

	public static bool soundIsOn = true;
	public static int helmetsBought;
	public static bool isGameUnlocked;

	public static bool facebookFailed;

	/// <summary>
	/// Levels 1 and 2 give no helmets; from level 3 on there is one helmet per started block of
	/// levelsPerHelmet levels, never fewer than one: level 3 gives 1, level 7 gives 1, level 8
	/// gives 2 and level 14 gives 2, and helmetsBought is added on top.
	/// </summary>
	public static void resetHelmets() {
		if(currentLevel < 3) {
			helmetCount = 0;
		} else {
			helmetCount = currentLevel/levelsPerHelmet;
			if(helmetCount == 0) {
				helmetCount ++;
			} else if((currentLevel)%levelsPerHelmet != 0) {
				helmetCount ++;
			}
		}

		helmetCount += helmetsBought;

		EventDispatcher.HelmetsUpdated();
	}

	public static Dictionary<string, string[]> translations;
	private	static int languageId = -1;	// 0 = default; 1 = de; 2 = es; 3 = pt; 4 = it; 5 = ca
	private static bool areTranslationsLoading;

	/// <summary>
	/// Keys are matched upper-case; an unknown key comes back as the upper-cased key itself, and a
	/// language column the row lacks yields null.
	/// </summary>
	public static string GetText(string textID) {
		textID = textID.ToUpper();

		if(translations == null) {
			if(!areTranslationsLoading) {
				areTranslationsLoading = true;
				loadTranslations();
			} else {
				while(true) {
					if(areTranslationsLoading) {
						wait(0.1f);
					} else {
						break;
					}
				}
			}
		}
		if(translations.ContainsKey(textID)) {
			return translations[textID][languageId];
		} else {
			return textID;
		}
	}

	private static void loadTranslations() {
		switch(Application.systemLanguage) {
			case SystemLanguage.German:
				languageId = 1;
				break;
			case SystemLanguage.Spanish:
				languageId = 2;
				break;
			case SystemLanguage.Portuguese:
				languageId = 3;
				break;
			case SystemLanguage.Italian:
				languageId = 4;
				break;
			case SystemLanguage.Catalan:
				languageId = 5;
				break;
			default:
				languageId = 0;
				break;
		}

		translations = new Dictionary<string, string[]>();

		string[] tr;
		string[] vals;
		// Each row is a key, a tab, then one field per language in languageId order; '|' in a
		// field becomes a line break, and a row can hold at most eight fields after the key.
		TextAsset textAsset = (TextAsset)Resources.Load("translations");
		string[] textAssetRows = textAsset.text.Split('\n');
		foreach(string row in textAssetRows) {
			if(row.Trim() != string.Empty) {
				vals = row.Split('\t');
				tr = new string[8];
				for(int i = 1; i < vals.Length; i++) {
					tr[i - 1] = vals[i].Replace('|', '\n');
				}

				// A repeated key makes Dictionary.Add throw.
				translations.Add(vals[0].ToUpper(), tr);
			}
		}

		areTranslationsLoading = false;
	}

	private static System.Collections.IEnumerator wait(float seconds) {
		yield return new WaitForSeconds(seconds);
	}
}
