/*
 * Drives the game through the GameTest helpers the way a player would, one test per job. load
 * takes an optional saved level-data string and starts the game; run plays scripted commands such
 * as clicks, taps, touches, hits and waits, and returns a one-line summary of state, level,
 * helmets, popup, modal dialog, caption and music. Each test checks that summary together with
 * scene objects reached through find, saved PlayerPrefs, and text found in output or tallied by
 * count. Tests that depend on saved settings or sign-in flags write them to PlayerPrefs before
 * load.
 */
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of shared/JOBS.md, numbered as there, driven as the start drives the game.
/// </summary>
public class JobTests : GameTest {
	/// <summary>
	/// The first field is the level number, as Job08's saved "16|" shows, and the last segment has
	/// the same form a made level always ends with in RuleTests. A win at level 10 gets the RateIt
	/// popup, which Job10 depends on.
	/// </summary>
	public const string level10 = "10|1;1;-1;-1|1;1;-1;0|";
	// Level 2 with a helmet first, then two linked walls on the second floor, then the goal.
	public const string wallLevel = "2|1;1;-1;3|2;1;-1;-1|1;1;-1;0|";

	/// <summary>
	/// Reads the caption of a button's Label child, which the sign-in buttons change between "Sign
	/// in", "Signing in" and "Sign out".
	/// </summary>
	private static string label(string button) {
		return find(button + "/Label").guiText.text;
	}

	/// <summary>
	/// The controller's name shows whether a helmet is worn: Job05 expects "Player" without one and
	/// "PlayerHelmet" with one.
	/// </summary>
	private static string controller() {
		return find("Game/Player").GetComponent<Animator>().runtimeAnimatorController.name;
	}

	/// <summary>
	/// The position is compared as text, so each expected value must match the two-decimal form
	/// used throughout these tests.
	/// </summary>
	private static string position(string path) {
		return find(path).transform.localPosition.ToString();
	}

	[Fact]
	public void Job01_launch_restores_the_sound_setting_and_the_level_and_signs_returning_users_in() {
		// Both settings are written before load because they only take effect when the game
		// starts.
		PlayerPrefs.SetInt("Sound", 0);
		PlayerPrefs.SetInt("doGooglePlayAutoSignin", 1);
		load(level10);
		Assert.Equal("state=Start level=10 helmets=2 popup=Closed modal=- caption=\"LEVEL 10\" music=off", run());
		Assert.Equal("Tap to start", find("GUI/Tutorial/TapToStart").guiText.text);
		// The auto sign-in needs simulated time to finish, so the check on IsAuthenticated comes
		// only after this wait.
		run("wait 1");
		Assert.True(PlayGamesPlatform.Instance.IsAuthenticated());
		Assert.Equal("Sign out", label("GUI/Social/GPGSignIn"));
	}

	[Fact]
	public void Job02_StartGame_plays_hides_the_menus_and_builds_each_next_segment_into_the_other_pool() {
		load();
		Assert.StartsWith("state=Play", run("click StartGame"));
		// The start menu is still active straight after the click and is gone half a second later,
		// so hiding it is delayed.
		Assert.True(find("GUI/Start").activeSelf);
		run("wait 0.5");
		Assert.False(find("GUI/Start").activeSelf);
		Assert.True(find("Game/Level").transform.localPosition.x < 0);
		run("wait 2.5");
		// The next segment is built in the cache1 pool: after 2.5 seconds object2 has moved above
		// y = -500, while object4 is still below that mark.
		Assert.True(find("Game/Level/cache1/object2").transform.localPosition.y > -500);
		Assert.True(find("Game/Level/cache1/object4").transform.localPosition.y < -500);
	}

	[Fact]
	public void Job03_a_tap_jumps_a_second_flies_a_third_does_nothing_and_landing_resets() {
		load();
		// Three taps give two jump sounds and one fly sound, so the third tap adds no sound.
		run("click StartGame", "tap", "tap", "tap");
		Assert.Equal(2, count("play jump"));
		Assert.Equal(1, count("play fly"));
		// Touching the floor ends the airborne run, so the next tap is a jump again, which brings
		// the total to three.
		run("wait 1", "hit Floor", "tap");
		Assert.Equal(3, count("play jump"));
	}

	[Fact]
	public void Job04_a_wall_trigger_dashes_only_while_playing() {
		load(wallLevel);
		// Before StartGame the trigger has no effect, so the animation state is still 0.
		run("hit WallTrigger");
		Assert.Equal(0, animState("Game/Player", "PlayerAnimState"));
		run("click StartGame", "hit WallTrigger");
		Assert.Equal(4, animState("Game/Player", "PlayerAnimState"));
		// A burn kills the player, and 1.5 seconds later the player is back at the origin for a
		// new run, in which the dash works again.
		run("hit Burn", "wait 1.5");
		Assert.Equal("(0.00, 0.00, 0.00)", position("Game/Player"));
		run("click StartGame", "hit WallTrigger");
		Assert.Equal(4, animState("Game/Player", "PlayerAnimState"));
	}

	[Fact]
	public void Job05_helmets_count_up_on_a_pick_up_and_the_player_wears_one_while_any_is_left() {
		load(wallLevel);
		Assert.Equal("Player", controller());
		Assert.Contains("helmets=1", run("click StartGame", "hit Helmet"));
		Assert.Equal(1, count("play pickup"));
		Assert.Equal("PlayerHelmet", controller());
		// Hitting a wall while wearing a helmet uses the helmet up, so the count drops to zero and
		// the plain controller comes back.
		Assert.Contains("helmets=0", run("hit Wall"));
		Assert.Equal("Player", controller());
	}

	[Fact]
	public void Job06_a_helmet_breaks_a_wall_and_its_twin_for_three_seconds_and_without_one_the_player_dies() {
		load(wallLevel);
		Assert.Contains("helmets=0", run("click StartGame", "hit Helmet", "hit Wall"));
		Assert.Equal(1, count("play breakwall"));
		// The wall and its twin sit in separate objects of the cache1 pool, and both colliders
		// must switch off and on together.
		BoxCollider2D wall = find("Game/Level/cache1/wall0/Wall").GetComponent<BoxCollider2D>();
		BoxCollider2D twin = find("Game/Level/cache1/wall1/Wall").GetComponent<BoxCollider2D>();
		Assert.False(wall.enabled || twin.enabled);
		run("wait 3");
		Assert.True(wall.enabled && twin.enabled);
		// With no helmet left, the same wall now kills the player, and the game is back at Start
		// one second later.
		Assert.StartsWith("state=Dying", run("hit Wall"));
		Assert.Equal(1, count("play flat"));
		Assert.StartsWith("state=Start", run("wait 1"));
	}

	[Fact]
	public void Job07_stumbling_burning_and_electrocution_kill_and_set_the_level_up_again() {
		load();
		// Floor contact shortly after hitting an Object counts as a stumble, which plays the
		// faceplant sound.
		run("click StartGame", "hit Object", "wait 0.1", "hit Floor");
		Assert.Equal(1, count("play faceplant"));
		Assert.StartsWith("state=Start", run("wait 0.5"));
		Assert.True(find("GUI/Start").activeSelf);
		// After a death the level is put back at its starting position.
		Assert.Equal("(0.00, -0.50, 0.00)", position("Game/Level"));
		Assert.StartsWith("state=Dying", run("click StartGame", "hit Burn"));
		Assert.StartsWith("state=Start", run("wait 1"));
		run("click StartGame", "hit Electrocute");
		// Electrocution sets the animation state of the TV object in cache0 to 1 and the player's
		// to 12.
		Assert.Equal(1, animState("Game/Level/cache0/object6", "TVAnimationState"));
		Assert.Equal(12, animState("Game/Player", "PlayerAnimState"));
		Assert.StartsWith("state=Start", run("wait 1"));
	}

	[Fact]
	public void Job08_the_goal_wins_saves_the_next_level_and_reports_the_score_to_signed_in_services() {
		// With both auto sign-in flags set, the win has a signed-in service to report to for each
		// of the two checks below.
		PlayerPrefs.SetInt("doGooglePlayAutoSignin", 1);
		PlayerPrefs.SetInt("doFacebookAutoSignin", 1);
		load("15|1;1;-1;-1|1;1;-1;0|");
		// The first wait lets both sign-ins finish before play starts. After the win the summary
		// already shows level 16 while the caption still reads LEVEL 15.
		Assert.Equal("state=Win level=16 helmets=3 popup=Closed modal=- caption=\"LEVEL 15\" music=victory", run("wait 1", "click StartGame", "hit Goal"));
		// The goal animation only runs in cache1, the pool that holds the current segment, and
		// cache0 stays at state 0.
		Assert.Equal(1, animState("Game/Level/cache1/object0", "AnimationState"));
		Assert.Equal(0, animState("Game/Level/cache0/object0", "AnimationState"));
		Assert.True(find("GUI/Dialogs/LevelWonDialog").activeSelf);
		Assert.StartsWith("16|", PlayerPrefs.GetString("LevelData", string.Empty));
		Assert.Contains("Google Play Games: YOUR_LEADERBOARD_ID 15", output.ToString());
		Assert.Contains("Google Play Games: YOUR_ACHIEVEMENT_ID_1 100", output.ToString());
		string scores = null;
		// The assertion below requires the callback to have filled scores by the time FB.API
		// returns.
		FB.API("/app/scores", Facebook.HttpMethod.GET, result => scores = result.Text);
		Assert.Contains("\"score\":15", scores);
	}

	[Fact]
	public void Job09_after_a_win_NextWin_starts_the_next_level_which_a_second_start_resumes() {
		load();
		Assert.StartsWith("state=Start level=2 helmets=0 popup=Closed modal=- caption=\"LEVEL 2\"", run("click StartGame", "tap", "hit Goal", "click NextWin"));
		// Unloading and loading again with no data shows that the level reached after the win was
		// saved and is restored.
		Engine.Unload();
		load();
		Assert.Contains("caption=\"LEVEL 2\"", run());
	}

	[Theory]
	[InlineData("RateIt", 3, 2)]
	[InlineData("RateLater", 1, 0)]
	[InlineData("RateNoThanks", 2, 0)]
	public void Job10_the_rating_prompt_saves_the_answer_and_goes_on_to_the_next_level(string button, int rate, float seconds) {
		load(level10);
		Assert.Contains("modal=RateItDialog", run("click StartGame", "hit Goal", "click NextWin"));
		run("click " + button);
		Assert.Equal(rate, PlayerPrefs.GetInt("Rate", 0));
		Assert.StartsWith("state=Start level=11 helmets=2 popup=Closed modal=-", run("wait " + seconds.ToString(CultureInfo.InvariantCulture)));
		// Only RateIt, which saves 3, opens the store page. The wait in seconds is the time each
		// answer takes before the next level starts.
		Assert.Equal(rate == 3 ? 1 : 0, count("open market://details?id="));
	}

	[Fact]
	public void Job11_the_upgrade_stays_unpaid_at_the_store_unless_a_test_pays() {
		// 2 is the value that RateNoThanks saves in Job10.
		PlayerPrefs.SetInt("Rate", 2);
		load("14|1;1;-1;-1|1;1;-1;0|");
		Assert.Contains("modal=UpgradeDialog", run("click StartGame", "wait 0.6", "hit Goal", "click NextWin"));
		// While the store is unpaid, DoUpgrade ends on the error dialog, and closing that dialog
		// moves on to level 15.
		Assert.StartsWith("state=Start level=15 helmets=3 popup=Closed modal=-", run("click DoUpgrade", "wait 1", "click UpgradeErrorClose"));
		Assert.False(find("GUI/Dialogs/UpgradeErrorDialog").activeSelf);
		run("click ShowUpgradeDialog", "click DoUpgrade");
		// The beach ball is moved onto the screen while the purchase is pending and put back at
		// -1000 once the store has answered.
		Assert.Equal("(0.50, 0.50, 0.00)", position("GUI/BeachBall"));
		Assert.Contains("modal=UpgradeErrorDialog", run("wait 1"));
		Assert.Equal("(-1000.00, -1000.00, 0.00)", position("GUI/BeachBall"));
		Assert.Contains("store: upgrade unpaid", output.ToString());
		Assert.Contains("modal=UpgradeErrorDialog", run("click UpgradeErrorClose", "click ShowUpgradeDialog", "click RestoreUpgrade", "wait 1"));
		Assert.Contains("store: upgrade not owned", output.ToString());
		Assert.Contains("popup=Closed modal=-", run("click UpgradeErrorClose", "click ShowUpgradeDialog", "click NoUpgrade"));
		Assert.False(GameManager.isGameUnlocked);
		// Once the store fake is marked paid, the same purchase succeeds and unlocks the game.
		Billing.Store.paid = true;
		Assert.Contains("modal=UpgradeDoneDialog", run("click ShowUpgradeDialog", "click DoUpgrade", "wait 1"));
		Assert.True(GameManager.isGameUnlocked);
		// Per RuleTests, the bought helmet adds one to the count from level blocks, which gives
		// four here.
		Assert.Contains("helmets=4 popup=Closed modal=-", run("click UpgradeDoneClose"));
	}

	[Fact]
	public void Job12_an_interstitial_after_a_win_is_shown_and_its_close_starts_the_next_level() {
		PlayerPrefs.SetInt("Rate", 2);
		load("12|1;1;-1;-1|1;1;-1;0|");
		// Waiting more than 300 seconds is what turns the win popup into an ad, and closing the ad
		// starts level 13.
		Assert.StartsWith("state=Start level=13", run("wait 301", "click StartGame", "hit Goal", "click NextWin"));
		// Carriage returns are removed so that the check works whatever line endings output uses.
		Assert.Contains("ad YOUR_INTERSTITIAL_ID shown\nad YOUR_INTERSTITIAL_ID closed", output.ToString().Replace("\r", ""));
	}

	[Fact]
	public void Job13_the_sound_button_saves_the_setting_and_stops_music_and_effects() {
		load();
		// Sound is on by default, so the first click turns music off and saves 0.
		Assert.EndsWith("music=off", run("click SoundOnOff"));
		Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
		// SoundOnOff still answers during play, unlike the other menu buttons in Job21.
		Assert.EndsWith("music=main", run("click StartGame", "tap", "click SoundOnOff"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sound", 0));
		Assert.Equal(1, count("play jump"));
	}

	[Fact]
	public void Job14_the_victory_theme_plays_on_a_win_and_the_main_theme_after() {
		load();
		Assert.EndsWith("music=main", run());
		Assert.EndsWith("music=victory", run("click StartGame", "hit Goal"));
		Assert.EndsWith("music=main", run("click NextWin"));
	}

	[Theory]
	[InlineData("GPG", "GooglePlay", "Google Play Games")]
	[InlineData("GameCenter", "GameCenter", "Game Center")]
	public void Job15_16_a_social_service_signs_in_through_its_dialogs_shows_its_screens_and_signs_out(string button, string dialog, string service) {
		load();
		Assert.Contains("modal=" + dialog + "SigninDialog", run("click " + button + "SignIn"));
		Assert.Equal("Signing in", label("GUI/Social/" + button + "SignIn"));
		Assert.Contains("modal=" + dialog + "Dialog", run("wait 1"));
		Assert.Equal("Sign out", label("GUI/Social/" + button + "SignIn"));
		run("click " + button + "Leaderboard", "click " + button + "Achievements");
		// Both screens are logged with empty contents, so the check includes the trailing newline.
		Assert.Contains(service + " leaderboard: \n", output.ToString().Replace("\r", ""));
		Assert.Contains(service + " achievements: \n", output.ToString().Replace("\r", ""));
		Assert.Contains("popup=Closed modal=-", run("click " + button + "SignOut"));
		Assert.Equal("Sign in", label("GUI/Social/" + button + "SignIn"));
		// Signing out saves 0 for auto sign-in. GPG's key uses GooglePlay, while GameCenter's key
		// uses the button prefix unchanged.
		Assert.Equal(0, PlayerPrefs.GetInt("do" + (button == "GPG" ? "GooglePlay" : button) + "AutoSignin", 1));
	}

	[Fact]
	public void Job17_Facebook_signs_in_posts_invites_and_shows_the_leaderboard() {
		load();
		Assert.Contains("modal=FacebookSigninDialog", run("click FacebookInit"));
		Assert.Equal("Signing in", label("GUI/Social/FacebookInit"));
		Assert.Contains("modal=FacebookDialog", run("wait 1"));
		Assert.Equal("Sign out", label("GUI/Social/FacebookInit"));
		run("click FacebookPost", "click FacebookInvite");
		Assert.Contains("reached level 1!", output.ToString());
		Assert.Contains("FB Invite \tsent", output.ToString());
		Assert.Contains("modal=FacebookLeaderboardDialog", run("click FacebookLeaderboard"));
		// Each leaderboard row reads rank, name and score, followed by a newline.
		Assert.Equal("1. Player 1 0\n", find("GUI/Dialogs/FacebookLeaderboardDialog").guiText.text);
	}

	[Fact]
	public void Job18_social_buttons_follow_their_own_service_and_leave_the_screen_outside_start_and_win() {
		load();
		run("click GPGSignIn", "wait 1", "click GPGClose");
		// Signing in to Google Play Games recolors only its own leaderboard and achievement
		// buttons, and the other two services still read "Sign in".
		Assert.Equal("RGBA(0.800, 0.000, 0.000, 1.000)", find("GUI/Social/GPGLeaderboard/Label").guiText.color.ToString());
		Assert.Equal("RGBA(0.800, 0.000, 0.000, 1.000)", find("GUI/Social/GPGAchievements").guiTexture.color.ToString());
		Assert.Equal("Sign in", label("GUI/Social/FacebookInit"));
		Assert.Equal("Sign in", label("GUI/Social/GameCenterSignIn"));
		run("click StartGame");
		// During play the social buttons are moved off the screen, and a win brings them back.
		Assert.Equal("(-10.00, -10.00, -10.00)", position("GUI/Social/GPGSignIn"));
		Assert.Equal("(-10.00, -10.00, -10.00)", position("GUI/Social/FacebookInit"));
		run("hit Goal");
		Assert.Equal("(0.80, 0.15, 0.00)", position("GUI/Social/FacebookInit"));
	}

	[Fact]
	public void Job19_texts_come_from_the_translations_in_the_system_language() {
		// The culture is set before load because the texts are filled in when the game starts.
		CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
		load();
		Assert.Equal("Tippen zum Starten", find("GUI/Tutorial/TapToStart").guiText.text);
		Assert.Equal("Tippen zum Springen\nNochmal tippen zum Fliegen", find("GUI/Tutorial/Help").guiText.text);
		Assert.Equal("Anmelden", label("GUI/Social/GPGSignIn"));
		// A key with no translation comes back in upper case.
		Assert.Equal("NOSUCHTEXT", GameManager.GetText("NoSuchText"));
		// With no helmets the count text is empty, not "0".
		Assert.Equal(string.Empty, find("GUI/HelmetDisplay/Count").guiText.text);
		CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
		// Clearing translations makes the next GetText load them again under the French culture,
		// which gives the English text.
		GameManager.translations = null;
		Assert.Equal("Sign in", GameManager.GetText("SignIn"));
	}

	[Fact]
	public void Job20_texts_images_and_framed_buttons_scale_to_the_screen() {
		// All the sizes below are for a 960 by 1600 screen. The background inset, for example, is
		// centered and spans the whole screen.
		Screen.SetResolution(960, 1600, true);
		load();
		Assert.Equal(48, find("GUI/Start/LevelCaption").guiText.fontSize);
		Assert.Equal(new Rect(-480, -800, 960, 1600).ToString(), find("GUI/Background").guiTexture.pixelInset.ToString());
		Assert.Equal(new Rect(-40, -40, 192, 192).ToString(), find("GUI/BeachBall").guiTexture.pixelInset.ToString());
		Assert.Equal(new Rect(840, 1488, 64, 64).ToString(), find("GUI/HelmetDisplay/Icon").guiTexture.pixelInset.ToString());
		Assert.Equal(new Rect(-160, -40, 320, 80).ToString(), find("GUI/Upgrade/ShowUpgradeDialog/ShowUpgradeDialog").guiTexture.pixelInset.ToString());
		Assert.Equal(new Rect(-128, -8, 256, 16).ToString(), find("GUI/Upgrade/ShowUpgradeDialog/piece4").guiTexture.pixelInset.ToString());
		Assert.Equal(new Rect(-160, 8, 32, 32).ToString(), find("GUI/Upgrade/ShowUpgradeDialog/piece0").guiTexture.pixelInset.ToString());
	}

	[Fact]
	public void Job21_buttons_answer_touch_and_mouse_cancel_on_drag_off_and_only_SoundOnOff_works_while_playing() {
		load();
		GUITexture start = find("GUI/Start/StartGame").guiTexture;
		run("touch StartGame began");
		// Pressing dims the button's red channel from 0.5 to 0.4, dragging off restores it, and
		// releasing off the button does not start the game.
		Assert.Equal(0.4f, start.color.r, 3);
		run("touch off moved");
		Assert.Equal(0.5f, start.color.r, 3);
		Assert.StartsWith("state=Start", run("touch StartGame ended"));
		// During play, NextLose is ignored and the state stays Play, while SoundOnOff still works.
		Assert.StartsWith("state=Play", run("touch StartGame", "click NextLose"));
		Assert.EndsWith("music=off", run("click SoundOnOff"));
	}

	[Fact]
	public void Job22_decorations_blink_rotate_and_play_only_in_view_and_the_star_moves_when_touched() {
		load();
		run("wait 0.4");
		// After 0.4 seconds the tap-to-start text has started blinking, so its alpha is below 1.
		Assert.True(find("GUI/Tutorial/TapToStart").guiText.color.a < 1);
		GameObject ball = find("Game/Level/cache1/object4");
		Assert.NotEqual(0, ball.transform.localRotation.z);
		Transform star = find("Game/Level/cache0/object2").transform;
		float x = star.localPosition.x;
		run("click StartGame", "hit Star", "wait 0.2");
		// The touched star moves more than 0.4 to the right within 0.2 seconds.
		Assert.True(star.localPosition.x > x + 0.4f);
		run("wait 2");
		// Two seconds into play the ball has left the view, so its Animator is off.
		Assert.False(ball.GetComponent<Animator>().enabled);
		run("hit Burn", "wait 1");
		x = star.localPosition.x;
		run("wait 0.2");
		// After a death the star no longer moves.
		Assert.Equal(x, star.localPosition.x);
	}

	[Fact]
	public void Job23_the_helmet_display_shows_the_count_leaves_the_screen_at_zero_and_shows_the_icon_after_start() {
		load();
		// At zero helmets the display is moved off the screen to x = -10, and its icon only
		// appears after a second.
		Assert.Equal("(-10.00, 0.00, 0.00)", position("GUI/HelmetDisplay"));
		Assert.Equal("(-10.00, -10.00, 0.00)", position("GUI/HelmetDisplay/Icon"));
		run("wait 1");
		Assert.Equal("(0.00, 0.00, 0.00)", position("GUI/HelmetDisplay/Icon"));
		run("click StartGame", "hit Helmet");
		Assert.Equal("1", find("GUI/HelmetDisplay/Count").guiText.text);
		Assert.Equal("(0.00, 0.00, 0.00)", position("GUI/HelmetDisplay"));
	}

	[Theory]
	[InlineData(3, true)]
	[InlineData(4, false)]
	public void Job24_menu_groups_hide_while_playing_and_the_tutorial_stays_below_level_4(int level, bool tutorial) {
		load(level + "|1;1;-1;-1|1;1;-1;0|");
		run("click StartGame", "wait 0.5");
		foreach(string group in new[] {"Start", "Social", "Upgrade", "Dialogs"}) {
			Assert.False(find("GUI/" + group).activeSelf);
		}
		// Tutorial is true at level 3 and false at level 4, the first level without the tutorial.
		Assert.Equal(tutorial, find("GUI/Tutorial").activeSelf);
		run("hit Goal");
		Assert.True(find("GUI/Start").activeSelf);
	}
}
