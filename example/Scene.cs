// The scene of shared/JOBS.md, built in code as loading it in Unity would: the objects, their
// components and the fields an inspector would set. Prefabs are kept out of the scene. Art is a
// blank placeholder: sprites, controllers and sounds carry only a name.
using System.Collections.Generic;
using UnityEngine;

public static class Scene {
	/// <summary>
	/// Builds the scene, lets the engine wake it and runs the first frame.
	/// </summary>
	public static void Load() {
		// Building comes before Engine.Load, so every component and inspector field is in place
		// when the engine wakes the objects. The frame after it lets the first Status show the
		// scene after one update.
		build();
		Engine.Load();
		Engine.Frame();
	}

	private static void build() {
		// The root for game-wide scripts. Its Social, IAP and Ads children are separate from the
		// GUI's buttons of the same kind.
		GameObject scripts = make("Scripts", null, 0, 0);
		GameLoop gameLoop = scripts.AddComponent<GameLoop>();
		scripts.AddComponent<InputManager>();
		GameObject social = make("Social", scripts, 0, 0);
		// All three social scripts share one object. Their sign-in buttons are assigned once the
		// GUI is built.
		GooglePlayGamesScript googlePlay = social.AddComponent<GooglePlayGamesScript>();
		GameCenterScript gameCenter = social.AddComponent<GameCenterScript>();
		FacebookScript facebook = social.AddComponent<FacebookScript>();
		make("IAP", scripts, 0, 0).AddComponent<IAPScript>();
		AdmobScript admob = make("Ads", scripts, 0, 0).AddComponent<AdmobScript>();

		GameObject sound = make("Sound", null, 0, 0);
		SoundFXScript soundFX = make("FX", sound, 0, 0).AddComponent<SoundFXScript>();
		soundFX.audioSources = new List<AudioSource>();
		// The list order follows this array, so entry n is the source named by the nth string.
		foreach(string clip in new[] {"jump", "fly", "pickup", "stumble", "faceplant", "breakwall", "flat", "burn", "electrocute"}) {
			soundFX.audioSources.Add(make(clip, soundFX.gameObject, 0, 0).AddComponent<AudioSource>());
		}
		MusicScript music = make("Music", sound, 0, 0).AddComponent<MusicScript>();
		// These two sources are what Status reads to report music as victory, main or off.
		music.mainTheme = make("mainTheme", music.gameObject, 0, 0).AddComponent<AudioSource>();
		music.victoryTheme = make("victoryTheme", music.gameObject, 0, 0).AddComponent<AudioSource>();

		GameObject game = make("Game", null, 0, 0);
		// The Player tag is how Commands finds the player for hit and for the distance in nearest.
		GameObject player = make("Player", game, 0, 0, "Player");
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.controller = new RuntimeAnimatorController {name = "Player"};
		playerScript.controllerHelmet = new RuntimeAnimatorController {name = "PlayerHelmet"};
		// The plain controller goes on first, and controllerHelmet is kept aside on the script.
		// The Animator here drops its integer parameters whenever a controller is assigned.
		player.AddComponent<Animator>().runtimeAnimatorController = playerScript.controller;
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>();
		// Ground shares the Floor tag with the platform prefab.
		make("Ground", game, 0, -0.5f, "Floor").AddComponent<BoxCollider2D>();
		LevelScript level = make("Level", game, 0, -0.5f).AddComponent<LevelScript>();
		level.segmentWidth = 5;
		level.jumpGapWidth = 1;
		level.platformHeight = 1.2f;
		level.objectXPos = new float[] {2.5f, 3.5f};
		level.speed = 10;
		level.platformPrefab = prefab(drawn(body("Platform", null, 0, 0, "Floor", false)));
		// Array order is the index order LevelScript gets. Fire is built inline as a Burn-tagged
		// trigger 0.3 above its origin.
		level.objectPrefabs = new GameObject[] {goal(), wall(), star(), helmet(), ball(), prefab(drawn(body("Fire", null, 0, 0.3f, "Burn", true))), tv()};
		gameLoop.levelObject = level.gameObject;

		GameObject gui = make("GUI", null, 0, 0);
		PopupScript popup = gui.AddComponent<PopupScript>();
		GUIElementsScript elements = gui.AddComponent<GUIElementsScript>();
		popup.admobScript = admob;
		// At 480x800 the centred inset places the background at 0.5×480 − 240 = 0 and 0.5×800 −
		// 400 = 0, filling the screen exactly.
		popup.Background = image("Background", gui, 0.5f, 0.5f, new Rect(-240, -400, 480, 800), GUITextureResizeScript.resizeModes.Both);
		popup.BeachBall = image("BeachBall", gui, 0.5f, 0.5f, new Rect(-40, -40, 80, 80), GUITextureResizeScript.resizeModes.Width);
		popup.BeachBall.AddComponent<RotateBallScript>().velocity = 90;

		elements.goStart = make("Start", gui, 0, 0);
		// The caption starts empty, and Status reads it by the path GUI/Start/LevelCaption.
		level.levelCaption = text("LevelCaption", elements.goStart, 0.5f, 0.85f, string.Empty).gameObject;
		// At 480x800 this button's rect starts at (240 − 80, 320 − 20) = (160, 300) and is 160×40.
		// Its centre (240, 320) is where click and touch aim.
		button("StartGame", elements.goStart, 0.5f, 0.4f, "Play", 160);
		button("NextLose", elements.goStart, 0.5f, 0.33f, "Back", 160);
		button("SoundOnOff", elements.goStart, 0.1f, 0.95f, "Sound", 80);

		// Children are placed relative to this point, so Help ends up at viewport (0.5, 0.7).
		elements.goTutorial = make("Tutorial", gui, 0.5f, 0.6f);
		text("Help", elements.goTutorial, 0, 0.1f, "Tutorial");
		text("TapToStart", elements.goTutorial, 0, 0, "TapToStart").gameObject.AddComponent<BlinkScript>().isBlinking = true;

		// A second object named Social, told apart from Scripts/Social only by its path.
		elements.goSocial = make("Social", gui, 0, 0);
		googlePlay.signinButton = socialButton("GPGSignIn", elements.goSocial, 0.2f, 0.15f, "SignIn", "GOOGLEPLAY", 0);
		gameCenter.signinButton = socialButton("GameCenterSignIn", elements.goSocial, 0.5f, 0.15f, "SignIn", "GAMECENTER", 0);
		facebook.signinButton = socialButton("FacebookInit", elements.goSocial, 0.8f, 0.15f, "SignIn", "FACEBOOK", 0);
		// These names reappear as buttons in GooglePlayDialog and GameCenterDialog, so Commands
		// picks whichever one is active and on screen.
		socialButton("GPGLeaderboard", elements.goSocial, 0.1f, 0.08f, "Leaderboard", "GOOGLEPLAY", 1);
		socialButton("GPGAchievements", elements.goSocial, 0.3f, 0.08f, "Achievements", "GOOGLEPLAY", 2);
		socialButton("GameCenterLeaderboard", elements.goSocial, 0.5f, 0.08f, "Leaderboard", "GAMECENTER", 1);
		socialButton("GameCenterAchievements", elements.goSocial, 0.7f, 0.08f, "Achievements", "GAMECENTER", 2);
		socialButton("FacebookLeaderboard", elements.goSocial, 0.9f, 0.08f, "Leaderboard", "FACEBOOK", 1);
		// The three social scripts share the one PopupScript.
		googlePlay.popupScript = gameCenter.popupScript = facebook.popupScript = popup;

		elements.goUpgrade = make("Upgrade", gui, 0, 0);
		resizableButton("ShowUpgradeDialog", elements.goUpgrade, 0.5f, 0.26f, "Upgrade");

		HelmetDisplayScript helmetDisplay = make("HelmetDisplay", gui, 0, 0).AddComponent<HelmetDisplayScript>();
		helmetDisplay.helmetCountText = text("Count", helmetDisplay.gameObject, 0.85f, 0.95f, string.Empty);
		// At position (0, 0) the inset alone places the icon, at pixels 420..452 across and
		// 744..776 up.
		helmetDisplay.helmetIcon = image("Icon", helmetDisplay.gameObject, 0, 0, new Rect(420, 744, 32, 32), GUITextureResizeScript.resizeModes.Height);

		// Must exist before any dialog call below, because dialog looks it up by the path
		// GUI/Dialogs.
		elements.goDialogs = make("Dialogs", gui, 0, 0);
		// Each "Name:Label" pair splits at ':', so NextWin is labelled Next at height 0.72, and
		// FacebookBrag sits one row lower at 0.65.
		popup.LevelWonDialog = dialog("LevelWonDialog", "LevelWon", "NextWin:Next", "FacebookBrag:Brag");
		popup.RateItDialog = dialog("RateItDialog", "RateText", "RateIt:RateIt", "RateLater:Later", "RateNoThanks:NoThanks");
		popup.UpgradeDialog = dialog("UpgradeDialog", "UpgradeText", "DoUpgrade:Buy", "NoUpgrade:NoThanks", "RestoreUpgrade:Restore");
		dialog("UpgradeDoneDialog", "UpgradeDone", "UpgradeDoneClose:Close");
		dialog("UpgradeErrorDialog", "UpgradeError", "UpgradeErrorClose:Close");
		dialog("GooglePlaySigninDialog", "SigningIn", "GPGSigninClose:Close");
		// An empty textId still adds a Text child; only null leaves it out.
		dialog("GooglePlayDialog", string.Empty, "GPGSignOut:SignOut", "GPGLeaderboard:Leaderboard", "GPGAchievements:Achievements", "GPGClose:Close");
		dialog("GameCenterSigninDialog", "SigningIn", "GameCenterSigninClose:Close");
		dialog("GameCenterDialog", string.Empty, "GameCenterSignOut:SignOut", "GameCenterLeaderboard:Leaderboard", "GameCenterAchievements:Achievements", "GameCenterClose:Close");
		// Passing null for the text leaves room for its own two-line text group, with line2 0.04
		// below line1.
		GameObject facebookSignin = dialog("FacebookSigninDialog", null, "FacebookSigninClose:Close");
		GameObject lines = make("Text", facebookSignin, 0.5f, 0.8f);
		text("line1", lines, 0, 0, "FacebookSignin");
		text("line2", lines, 0, -0.04f, "PleaseWait");
		dialog("FacebookDialog", string.Empty, "FacebookPost:Brag", "FacebookLeaderboard:Leaderboard", "FacebookInvite:Invite", "FacebookClose:Close");
		GameObject leaderboard = dialog("FacebookLeaderboardDialog", null, "FacebookLeaderboardClose:Close", "FacebookLeaderboardInvite:Invite");
		// The GUIText sits on the dialog object itself, which is where FacebookLeaderboardScript
		// writes the scores through guiText.
		leaderboard.AddComponent<GUIText>().pixelOffset = new Vector2(60, 700);
		leaderboard.AddComponent<FacebookLeaderboardScript>();
	}

	/// <summary>
	/// The parent is set before the local position, so x and y are relative to the parent, or to
	/// the world for a root object.
	/// </summary>
	private static GameObject make(string name, GameObject parent, float x, float y, string tag = "Untagged") {
		GameObject go = new GameObject(name);
		go.tag = tag;
		if(parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	private static GUIText text(string name, GameObject parent, float x, float y, string textId) {
		GameObject go = make(name, parent, x, y);
		GUIText guiText = go.AddComponent<GUIText>();
		guiText.fontSize = 24;
		// TextID is the key the resize script gets for the label's text.
		go.AddComponent<GUITextResizeScript>().TextID = textId;
		return guiText;
	}

	private static GameObject image(string name, GameObject parent, float x, float y, Rect inset, GUITextureResizeScript.resizeModes mode) {
		GameObject go = make(name, parent, x, y);
		go.AddComponent<GUITexture>().pixelInset = inset;
		go.AddComponent<GUITextureResizeScript>().resizeMode = mode;
		return go;
	}

	private static GameObject button(string name, GameObject parent, float x, float y, string label, float width) {
		GameObject go = make(name, parent, x, y);
		GUITexture texture = go.AddComponent<GUITexture>();
		// The inset is centred horizontally on the object's point and is 40 pixels high.
		texture.pixelInset = new Rect(-width / 2, -20, width, 40);
		go.AddComponent<GUIButtonScript>().buttonTexture = texture;
		text("Label", go, 0, 0, label);
		return go;
	}

	/// <summary>
	/// type: 0 sign in and out, 1 leaderboard, 2 achievements.
	/// </summary>
	private static GameObject socialButton(string name, GameObject parent, float x, float y, string label, string platform, int type) {
		// The button root holds a GUITexture and no GUIText, so GetComponentInChildren returns the
		// Label child's text.
		GameObject go = button(name, parent, x, y, label, 90);
		if(platform == "FACEBOOK") {
			FacebookButtonScript script = go.AddComponent<FacebookButtonScript>();
			// The int is cast straight to the enum, so 0, 1 and 2 must match the enum's values.
			script.buttonType = (FacebookButtonScript.FacebookButtonTypeEnum)type;
			script.text = go.GetComponentInChildren<GUIText>();
			script.icon = go.guiTexture;
		} else {
			SocialButtonScript script = go.AddComponent<SocialButtonScript>();
			script.socialPlatform = platform;
			script.buttonType = (SocialButtonScript.SocialButtonTypeEnum)type;
			script.text = go.GetComponentInChildren<GUIText>();
			script.icon = go.guiTexture;
		}
		return go;
	}

	/// <summary>
	/// A nine-slice frame; its buttonTexture child takes the frame's name and does the clicking.
	/// </summary>
	private static void resizableButton(string name, GameObject parent, float x, float y, string label) {
		GameObject go = make(name, parent, x, y);
		GUIResizableButtonScript frame = go.AddComponent<GUIResizableButtonScript>();
		frame.size = new Vector2(160, 40);
		GUITexture[] pieces = new GUITexture[9];
		// The pieces are in row order: 0–2 are the top row, 3–5 the middle and 6–8 the bottom.
		for(int i = 0; i < 9; i++) {
			pieces[i] = make("piece" + i, go, 0, 0).AddComponent<GUITexture>();
		}
		frame.topLeft = pieces[0];
		frame.top = pieces[1];
		frame.topRight = pieces[2];
		frame.left = pieces[3];
		frame.fill = pieces[4];
		frame.right = pieces[5];
		frame.bottomLeft = pieces[6];
		frame.bottom = pieces[7];
		frame.bottomRight = pieces[8];
		frame.buttonTexture = make("buttonTexture", go, 0, 0);
		frame.buttonTexture.AddComponent<GUITexture>();
		// The click script on the buttonTexture child points at the fill piece's texture, not at
		// the child's own.
		frame.buttonTexture.AddComponent<GUIButtonScript>().buttonTexture = frame.fill;
		text("Label", go, 0, 0, label);
	}

	/// <summary>
	/// A dialog under GUI/Dialogs with a text (none for a null textId) and buttons given as
	/// "Name:Label", one row each from the top.
	/// </summary>
	private static GameObject dialog(string name, string textId, params string[] buttons) {
		GameObject go = make(name, GameObject.Find("GUI/Dialogs"), 0, 0);
		if(textId != null) {
			text("Text", go, 0.5f, 0.8f, textId);
		}
		for(int i = 0; i < buttons.Length; i++) {
			string[] parts = buttons[i].Split(':');
			// Rows step down by 0.07 from 0.72, so a fourth button (i = 3) sits at 0.51.
			button(parts[0], go, 0.5f, 0.72f - i * 0.07f, parts[1], 160);
		}
		return go;
	}

	private static GameObject body(string name, GameObject parent, float x, float y, string tag, bool isTrigger) {
		GameObject go = make(name, parent, x, y, tag);
		go.AddComponent<BoxCollider2D>().isTrigger = isTrigger;
		return go;
	}

	private static GameObject drawn(GameObject go) {
		go.AddComponent<SpriteRenderer>().sprite = new Sprite {name = go.name};
		return go;
	}

	private static GameObject prefab(GameObject go) {
		// Each builder below calls this last, once the object and its children are complete, and
		// it returns the object so calls can chain.
		Engine.MakePrefab(go);
		return go;
	}

	private static GameObject goal() {
		GameObject go = drawn(body("Goal", null, 0, 0.5f, "Goal", true));
		go.AddComponent<Animator>();
		go.AddComponent<GoalScript>();
		return prefab(go);
	}

	private static GameObject wall() {
		// The root sits 0.8 up. Under it are the solid Wall and a WallTrigger one unit to its
		// left.
		GameObject go = make("1_Wall", null, 0, 0.8f);
		WallScript script = body("Wall", go, 0, 0, "Wall", false).AddComponent<WallScript>();
		script.wallSprite = new Sprite {name = "wall"};
		script.wallBrokenUpperSprite = new Sprite {name = "wallBrokenUpper"};
		script.wallBrokenLowerSprite = new Sprite {name = "wallBrokenLower"};
		// The upper and lower halves start at ±0.43 and move to ±0.8 when broken. Both start with
		// the whole-wall sprite.
		script.yPosUpper = 0.43f;
		script.yPosUpperBroken = 0.8f;
		script.yPosLower = -0.43f;
		script.yPosLowerBroken = -0.8f;
		script.spriteRendererUpper = make("Upper", script.gameObject, 0, script.yPosUpper).AddComponent<SpriteRenderer>();
		script.spriteRendererLower = make("Lower", script.gameObject, 0, script.yPosLower).AddComponent<SpriteRenderer>();
		script.spriteRendererUpper.sprite = script.spriteRendererLower.sprite = script.wallSprite;
		body("WallTrigger", go, -1, 0, "Untagged", true).AddComponent<WallTriggerScript>();
		return prefab(go);
	}

	private static GameObject star() {
		GameObject go = make("Star", null, 0, 1);
		// The root carries the body, while the trigger child moves at 0.05 per axis.
		go.AddComponent<Rigidbody2D>();
		drawn(body("Star", go, 0, 0, "Untagged", true)).AddComponent<TriggerAnimationScript>().moveSpeed = new Vector2(0.05f, 0.05f);
		return prefab(go);
	}

	private static GameObject helmet() {
		GameObject go = make("Helmet", null, 0, 0.5f);
		drawn(body("Helmet", go, 0, 0, "Untagged", true)).AddComponent<HelmetTriggerScript>();
		return prefab(go);
	}

	private static GameObject ball() {
		// The ball is solid and tagged Object, unlike the trigger pickups.
		GameObject go = drawn(body("Ball", null, 0, 0.3f, "Object", false));
		go.AddComponent<Animator>();
		go.AddComponent<RotateBallScript>().velocity = 180;
		go.AddComponent<AnimationCullingScript>();
		return prefab(go);
	}

	private static GameObject tv() {
		// The TV is a trigger tagged Electrocute.
		GameObject go = drawn(body("TV", null, 0, 0.4f, "Electrocute", true));
		go.AddComponent<Animator>();
		go.AddComponent<TVScript>();
		return prefab(go);
	}
}
