// Each part of the game through the example's runner, then the branches it rests on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>
	/// Each Play installs a new writer here, and Run returns all of its text so far, so every
	/// returned string holds everything printed since that Play.
	/// </summary>
	static StringWriter output;

	// A fresh game and the lines played; returns all it printed.
	static string Play(params string[] lines)
	{
		// A new writer for each game, so printing from earlier tests never reaches these
		// assertions.
		Console.SetOut(output = new StringWriter());
		Example.NewGame();
		return Run(lines);
	}

	static string Run(params string[] lines)
	{
		Example.Run(lines);
		return output.ToString();
	}

	/// <summary>
	/// Matches inactive objects too, and throws when no object has the name.
	/// </summary>
	static GameObject Get(string name) => Engine.objects.First(o => o.name == name);

	static float Alpha(string name) => Get(name).GetComponent<tk2dSprite>().color.a;

	/// <summary>
	/// Counts the copies that Instantiate makes, since each copy's name gets the "(Clone)" suffix.
	/// </summary>
	static int Clones() => Engine.objects.Count(o => o.name.EndsWith("(Clone)"));

	static tk2dSprite Sprite(Transform balloon, int child) => balloon.GetChild(child).GetComponent<tk2dSprite>();

	static (bool, bool, bool) Scene() => (Get("city").activeSelf, Get("ground").activeSelf, Get("Floor").GetComponent<MeshRenderer>().enabled);

	static (bool, bool, bool) Cameras() => (Get("Camera1").GetComponent<Camera>().enabled, Get("cam1").activeSelf, Get("cam2").activeSelf);

	static void At(float x, float y, string name)
	{
		Vector3 p = Get(name).transform.position;
		// Allows 0.01 either way in x and y; z is not checked.
		Assert.True(Math.Abs(p.x - x) <= 0.01f && Math.Abs(p.y - y) <= 0.01f, name + " at " + p);
	}

	[Fact]
	public void Music()
	{
		// Three frames, enough for Start to run on the menu built during NewGame's frame.
		Play("wait 0.1");
		AudioSource first = Get("s_bg").GetComponent<AudioSource>();
		Assert.Equal((true, false), (first.isPlaying, Get("s_bg2").GetComponent<AudioSource>().isPlaying));
		// Each level line takes one frame, so the menu is left and rebuilt before the wait; s_bg2
		// is looked up again after the rebuild, while first keeps the source found before it.
		Run("level 1", "level 0", "wait 0.1");
		Assert.Equal((false, true), (first.isPlaying, Get("s_bg2").GetComponent<AudioSource>().isPlaying));
	}

	[Fact]
	public void MainMenu()
	{
		// Expects two printed lines that are exactly "OpenURL " with an empty address, and the
		// Next button to load level 1.
		Assert.Equal(2, Play("send MainMenu Policy", "send MainMenu More", "send MainMenu Next").Split('\n').Count(l => l == "OpenURL "));
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void BackKey()
	{
		// Each level starts from a fresh game; the three Escape lines make a press held for three
		// frames, so only the first frame reports it through GetKeyDown.
		foreach (int level in new[] { 1, 2, 3, 4, 6 })
		{
			// Held for three frames, it still goes back once.
			Play("level " + level, "key Escape", "key Escape", "key Escape");
			Assert.Equal(level - 1, Application.loadedLevel);
		}
		// Held as level 6 starts: it stays.
		Engine.keys.Add(KeyCode.Escape);
		// Escape is already in keys when the level 6 frame runs, so keysBefore holds it when "key
		// Escape" follows and GetKeyDown stays false.
		Run("level 6", "key Escape");
		Assert.Equal(6, Application.loadedLevel);
	}

	[Fact]
	public void DropOnBottom()
	{
		// (340, 560) maps to world (-3, 2), the piece's centre, so the press falls within its 1 by
		// 1 BoxCollider test.
		Play("level 1", "down 340 560");
		Assert.Equal((0, 1, false), (Alpha("ind1"), Alpha("ind3"), Cursor.visible));
		Assert.Equal("(-3.00, 2.00, 0.00)", GameManager.Instance.oldPos.ToString());
		// (540, 460) maps to (-1, 1), where the piece is expected to follow.
		Run("move 540 460");
		At(-1, 1, "piece");
		// (840, 210) maps to (2, -1.5), the centre of bBottom; after release the piece is expected
		// to rest at (0.13, -1.3) without its Drag component.
		Run("move 840 210", "wait 0.5", "up");
		At(0.13f, -1.3f, "piece");
		Assert.Equal((0, 1, 0), (Alpha("ind1"), Alpha("ind2"), Alpha("ind3")));
		Assert.Null(Get("piece").GetComponent<Drag>());
	}

	[Fact]
	public void ReleaseAwayGoesBack()
	{
		// Lets the level be built and started before the handlers are added.
		Play("level 1", "wait 0.1");
		Drag drag = Get("piece").GetComponent<Drag>();
		string events = "";
		drag.ActionDownEvent += () => events += "down ";
		drag.ActionMoveEvent += () => events += "move ";
		drag.ActionUpEvent += () => events += "up";
		// (500, 500) maps to (-1.4, 1.4); each line is one frame, so the single held frame gives
		// exactly one "move", and the piece is expected back at (-3, 2).
		Run("down 340 560", "move 500 500", "up");
		At(-3, 2, "piece");
		Assert.Equal((1, 0, 0), (Alpha("ind1"), Alpha("ind2"), Alpha("ind3")));
		Assert.Equal("down move up", events);
	}

	[Fact]
	public void BalloonsWon()
	{
		// One frame loads the level, then 138 frames pass before the positions are checked.
		Play("level 5", "wait 4.6");
		At(0, 0, "D_intro");
		At(-4.2f, 0, "Paused_Menu");
		Assert.Equal(0, Get("D_intro").transform.localScale.x);
		Run("wait 3");
		Assert.Equal("57", Get("time").GetComponent<tk2dTextMesh>().text);
		// Each balloon clone is expected at y -5 under "parent", its body sprite named like its
		// top with "_u" turned into "_b".
		foreach (Transform balloon in Engine.objects.Where(o => o.name.EndsWith("(Clone)")).Select(o => o.transform))
		{
			Assert.Equal((-5, Get("parent").transform), (balloon.position.y, balloon.parent));
			Assert.Equal(Sprite(balloon, 0).spriteName.Replace("_u", "_b"), Sprite(balloon, 1).spriteName);
			if (balloon.name == "balloon_face(Clone)") Assert.DoesNotContain(Sprite(balloon, 2).spriteId, new[] { 4, 9, 15, 16 });
		}
		// Writes ScoreCounter directly instead of popping 25 balloons, then waits for the end
		// screen.
		Run("set SceneFive ScoreCounter 25", "wait 10");
		Assert.Equal("25/25", Get("score").GetComponent<tk2dTextMesh>().text);
		At(0, 0, "D_final");
		At(-6, 0, "Paused_Menu");
		// GetChild(4) is D_final_5, the last child Build added.
		Assert.Equal((1, 3), (Get("D_final").transform.GetChild(4).localScale.x, Clones()));
	}

	[Fact]
	public void BalloonsTimeRunsOut()
	{
		Play("level 5", "wait 66");
		Assert.Equal("0", Get("time").GetComponent<tk2dTextMesh>().text);
		Assert.Equal(0, Get("D_final").transform.GetChild(4).localScale.x, 0.01f);
		Run("wait 10");
		At(0, 0, "D_final");
		At(-6, 0, "Paused_Menu");
		Assert.Equal(60, Clones());
	}

	[Fact]
	public void BalloonButtons()
	{
		string printed = Play("level 5", "send SceneFive pop", "send SceneFive rate", "send SceneFive more");
		Assert.Contains("PPOP", printed);
		Assert.Equal(2, printed.Split('\n').Count(l => l.StartsWith("OpenURL https://play.google.com/store/apps/")));
		// Each case plays level 3 and then level 5 before the button; Escape from level 5 is
		// expected to load level 1, not the level played before it.
		foreach (var (button, level) in new[] { ("send SceneFive next", 1), ("send SceneFive home", 0), ("send SceneFive restart", 5), ("key Escape", 1) })
		{
			Play("level 3", "level 5", button);
			Assert.Equal(level, Application.loadedLevel);
		}
	}

	[Fact]
	public void RateUsCallOut()
	{
		// After 2.5 s the rate call is expected and the dialog still at its build position (0,
		// 10); 1.6 s later the one-second DOMove has brought it to the origin.
		Play("level 6", "wait 2.5");
		Assert.True(GameManager.Instance.b_isRateCall);
		At(0, 10, "RateUSDailouge");
		Run("wait 1.6");
		At(0, 0, "RateUSDailouge");
	}

	[Fact]
	public void MaskInsideSquare()
	{
		// The two coordinates arrive as strings and are converted to AddMask's parameter types;
		// after three frames a mask at (1, -1.5) is expected to be cloned from DepthMask there.
		Play("level 6", "wait 0.1", "send FinalScene AddMask 1 -1.5");
		At(1, -1.5f, "DepthMask(Clone)");
	}

	[Fact]
	public void NoMaskOutsideOrBeforeRateCall()
	{
		// Sent in the level's first frames, before any wait, at (1, 1), (3, 0) and (0, -2); no
		// clone is expected for any of them.
		Play("level 6", "send FinalScene AddMask 1 1", "send FinalScene AddMask 3 0", "send FinalScene AddMask 0 -2");
		Assert.Equal(0, Clones());
	}

	[Fact]
	public void Sway()
	{
		// Build gave rotationvalue 15; half a second apart the z angle is expected at 15 and then
		// -15, which the engine keeps negative instead of wrapping.
		Play("level 2", "wait 0.5");
		Assert.Equal(15, Get("Rotstion").transform.eulerAngles.z, 0.1f);
		Run("wait 0.5");
		Assert.Equal(-15, Get("Rotstion").transform.eulerAngles.z, 0.1f);
	}

	[Fact]
	public void SelectionAndAds()
	{
		// Selection is written on the kept GameManager before level 7 is built, so the level's
		// scripts read it when they start.
		string printed = Play("set GameManager Selection 1", "level 7", "wait 0.1");
		Assert.Equal((true, false, false), Scene());
		foreach (string ad in new[] { "RequestBanner TDMBannerSmart", "ShowBanner Bottom", "LoadInterstitial iads", "LoadVideo vads", "LoadRewardedVideo rads" })
			Assert.Contains("Tapdaq " + ad + "\n", printed);
		// The output is cumulative, so EndsWith checks only what this command added.
		Assert.EndsWith("Tapdaq HideBanner\nTapdaq ShowVideo vads\n", Run("send selection123 pauseads"));
		Assert.EndsWith("vads\nTapdaq ShowVideo vads\n", Run("send selection123 home"));
		Assert.Equal(0, Application.loadedLevel);
	}

	[Theory]
	[InlineData(2, false, true, false)]
	[InlineData(3, false, false, true)]
	[InlineData(0, true, true, true)]
	public void SelectionValues(int selection, bool city, bool ground, bool floor)
	{
		// Floor's enabled field is set before the frame in which the level's Start runs, so Start
		// sees it.
		Play("set GameManager Selection " + selection, "level 7", "set Floor enabled " + (selection != 3), "wait 0.1");
		Assert.Equal((city, ground, floor), Scene());
	}

	[Fact]
	public void CameraButtons()
	{
		Play("level 7", "wait 0.1", "send selection123 camerabutton");
		Assert.Equal((false, false, true), Cameras());
		Run("send selection123 camerabutton2");
		Assert.Equal((true, true, false), Cameras());
	}

	[Fact]
	public void Purchases()
	{
		// testPays is still false here, so the store declines and nothing is saved.
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'removeads'", Play("wait 0.1", "send IAPManager BuyNoAds"));
		Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
		// testPays is static, so it is cleared again before any assertion can fail and leave later
		// tests with a paying store.
		UnityPurchasing.testPays = true;
		Run("send IAPManager BuyNoAds", "send IAPManager BuyUnlockVehicles");
		UnityPurchasing.testPays = false;
		Assert.Equal((1, 2), (PlayerPrefs.GetInt("NoAds"), PlayerPrefs.GetInt("UnlockVehicles")));
		// Save writes every int as key=value to PlayerPrefs.txt in the working directory.
		Assert.Contains("NoAds=1", File.ReadAllText("PlayerPrefs.txt"));
	}

	[Fact]
	public void UnknownProductRefused()
	{
		Play("wait 0.1");
		// Calls ProcessPurchase directly with a product the manager never registered.
		Get("IAPManager").GetComponent<IAPManager>().ProcessPurchase(new PurchaseEventArgs(new Product("coins")));
		Assert.Contains("Unrecognized product: 'coins'", output.ToString());
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("NoAds"), PlayerPrefs.GetInt("UnlockVehicles")));
	}

	[Fact]
	public void RestoreOnlyOnApple()
	{
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform.", Play("wait 0.1", "send IAPManager RestorePurchases"));
		RuntimePlatform own = Application.platform;
		// The platform is swapped only for this game and restored before the assertion, so a
		// failure cannot leave it changed for other tests.
		Application.platform = RuntimePlatform.IPhonePlayer;
		string printed = Play("wait 0.1", "send IAPManager RestorePurchases");
		Application.platform = own;
		Assert.Contains("RestorePurchases continuing: True", printed);
	}
}
