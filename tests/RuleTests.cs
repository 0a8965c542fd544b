/*
 * Checks the rules the jobs depend on by setting GameManager's static state after load and calling
 * the game's own routines directly, such as resetHelmets, createLevel, setPopup and
 * EventDispatcher. It also covers failure paths, using fakes for a refused sign-in, an unfilled ad
 * and an upgrade the store already owns. Each fake's flag is set before load so the game sees it
 * from the start.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, and the error paths that the game's code checks.
/// </summary>
public class RuleTests : GameTest {
	[Theory]
	[InlineData(2, 0, 0)]
	[InlineData(3, 0, 1)]
	[InlineData(10, 0, 2)]
	[InlineData(14, 1, 3)]
	public void Helmets_are_one_per_started_block_of_seven_levels_from_level_3_plus_the_bought_one(int level, int bought, int helmets) {
		load();
		GameManager.currentLevel = level;
		GameManager.helmetsBought = bought;
		GameManager.resetHelmets();
		Assert.Equal(helmets, GameManager.helmetCount);
	}

	[Fact]
	public void A_fresh_start_makes_and_saves_level_1s_fixed_layout() {
		load();
		// Level 1 is not random: a fresh start writes this exact layout to PlayerPrefs.
		Assert.Equal("1|1;1;-1;-1|1;1;-1;4|1;1;-1;-1|1;1;2;-1|1;1;-1;-1|1;1;-1;0|", PlayerPrefs.GetString("LevelData", string.Empty));
	}

	[Theory]
	[InlineData(7, 3)]
	[InlineData(8, -1)]
	public void A_made_level_has_a_random_segment_per_level_jumps_of_one_floor_and_a_helmet_every_7th(int level, int helmet) {
		load();
		find("Game/Level").GetComponent<LevelScript>().createLevel(level);
		string[] segments = PlayerPrefs.GetString("LevelData", string.Empty).Split('|');
		// There is the level number, an opening segment, one segment per level and a closing
		// segment, and the trailing '|' adds an empty part, so level 7 gives 11 parts.
		Assert.Equal(level + 4, segments.Length);
		Assert.Equal(level + "", segments[0]);
		// At level 7 the opening segment carries helmet value 3, and at level 8 it carries -1.
		Assert.Equal("1;1;-1;" + helmet, segments[1]);
		Assert.Equal("1;1;-1;0", segments[level + 2]);
		int floor = 1;
		for(int i = 2; i < level + 2; i++) {
			int[] values = segments[i].Split(';').Select(int.Parse).ToArray();
			// Each segment's floor stays within one of the previous floor, is at least 1, and is
			// no higher than the segment's first field.
			Assert.InRange(values[1], Math.Max(1, floor - 1), Math.Min(floor + 1, values[0]));
			Assert.True(values[2] == -1 || values[2] >= 4 && values[2] <= 6);
			Assert.Equal(-1, values[3]);
			floor = values[1];
		}
	}

	[Fact]
	public void The_win_popup_is_none_before_11_then_rating_upgrade_on_fives_unless_unlocked_then_an_ad_every_300_seconds() {
		load();
		PopupScript popup = find("GUI").GetComponent<PopupScript>();
		// Sets the level just won, chooses the popup again and returns the type that was chosen.
		Func<int, PopupScript.WinPopupTypeEnum> after = won => {
			GameManager.currentLevel = won;
			popup.setPopup();
			return popup.currentType;
		};
		Assert.Equal(PopupScript.WinPopupTypeEnum.None, after(9));
		Assert.Equal(PopupScript.WinPopupTypeEnum.RateIt, after(10));
		GameManager.isGameUnlocked = true;
		Assert.Equal(PopupScript.WinPopupTypeEnum.None, after(14));
		GameManager.isGameUnlocked = false;
		Assert.Equal(PopupScript.WinPopupTypeEnum.Upgrade, after(14));
		Assert.Equal(PopupScript.WinPopupTypeEnum.None, after(15));
		// After 300 seconds have passed, 11 gets an ad, while 10 and 12 get no popup.
		run("wait 301");
		Assert.Equal(PopupScript.WinPopupTypeEnum.None, after(10));
		Assert.Equal(PopupScript.WinPopupTypeEnum.Ad, after(11));
		Assert.Equal(PopupScript.WinPopupTypeEnum.None, after(12));
	}

	[Fact]
	public void Game_state_listeners_run_before_the_state_changes() {
		load();
		// seen starts at Die, a state the game is not in, so the check proves that the listener
		// ran.
		GameManager.GameState seen = GameManager.GameState.Die;
		// The listener reads the game's current state rather than its argument, which shows what
		// the state was when the event fired.
		GameStateEventHandler listener = state => seen = GameManager.currentGameState;
		EventDispatcher.GameStateChangedEvent += listener;
		EventDispatcher.GameStateChange(GameManager.GameState.Play);
		EventDispatcher.GameStateChangedEvent -= listener;
		Assert.Equal(GameManager.GameState.Start, seen);
		Assert.Equal(GameManager.GameState.Play, GameManager.currentGameState);
	}

	[Fact]
	public void A_second_sign_in_while_one_runs_only_opens_the_dialog() {
		PlayerPrefs.SetInt("doGooglePlayAutoSignin", 1);
		load();
		Assert.Contains("modal=GooglePlaySigninDialog", run("click GPGSignIn"));
		// The auto sign-in started at load is already running, so clicking only opens the dialog
		// and does not authenticate a second time.
		Assert.Equal(1, count("GPG Authenticate."));
		Assert.Contains("modal=GooglePlayDialog", run("wait 1"));
	}

	[Fact]
	public void A_refused_sign_in_closes_the_dialog_and_reports_signed_out() {
		PlayGamesPlatform.Instance.localUser.refuses = true;
		FB.refusesLogin = true;
		load();
		Assert.Contains("popup=Closed modal=-", run("click GPGSignIn", "wait 1", "click FacebookInit", "wait 1"));
		Assert.Equal("Sign in", find("GUI/Social/GPGSignIn/Label").guiText.text);
		Assert.Equal("Sign in", find("GUI/Social/FacebookInit/Label").guiText.text);
		Assert.Contains("modal=FacebookSigninDialog", run("click FacebookInit"));
		Assert.Equal("Sign-in failed", find("GUI/Dialogs/FacebookSigninDialog/Text/line1").guiText.text);
		Assert.Equal(string.Empty, find("GUI/Dialogs/FacebookSigninDialog/Text/line2").guiText.text);
		// After a failed Facebook sign-in, the win dialog hides the brag button.
		run("click FacebookSigninClose", "click StartGame", "hit Goal");
		Assert.False(find("GUI/Dialogs/LevelWonDialog/FacebookBrag").activeSelf);
	}

	[Fact]
	public void A_brag_while_logged_out_signs_in_first_then_posts() {
		load();
		run("click StartGame", "hit Goal", "click FacebookBrag");
		// Logged out, bragging signs in first and only posts after the wait.
		Assert.DoesNotContain("Facebook feed", output.ToString());
		run("wait 1");
		Assert.Contains("Facebook feed", output.ToString());
		Assert.Contains("modal=-", run());
	}

	[Fact]
	public void A_die_arriving_outside_Dying_does_nothing() {
		load();
		int starts = 0;
		// Counts changes to Start, so a second death event from Electrocute arriving after Burn
		// would show up as a second count.
		GameStateEventHandler listener = state => starts += state == GameManager.GameState.Start ? 1 : 0;
		EventDispatcher.GameStateChangedEvent += listener;
		run("click StartGame", "hit Burn", "hit Electrocute", "wait 1");
		EventDispatcher.GameStateChangedEvent -= listener;
		Assert.Equal(1, starts);
	}

	[Fact]
	public void Without_an_ad_loaded_the_next_level_starts_at_once() {
		Ads.InterstitialAd.noFill = true;
		PlayerPrefs.SetInt("Rate", 2);
		load("12|1;1;-1;-1|1;1;-1;0|");
		Assert.StartsWith("state=Start level=13", run("wait 301", "click StartGame", "hit Goal", "click NextWin"));
		// When no ad is filled, nothing is shown and NextWin goes straight to level 13.
		Assert.DoesNotContain("shown", output.ToString());
	}

	[Fact]
	public void An_upgrade_owned_at_the_store_unlocks_the_game_at_start() {
		Billing.Store.owned.Add("upgrade");
		load();
		Assert.True(GameManager.isGameUnlocked);
		// At level 1 the only helmet comes from the upgrade the store already owns.
		Assert.Contains("helmets=1", run());
	}
}
