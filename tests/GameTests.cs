// Drives the example's scenes with its own commands, as a player at the console would.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a fresh instance, and the constructor resets the static engine state (prefs,
/// platform, quit flag, console) that all tests share; the assembly attribute keeps tests from
/// running at once over that state.
/// </summary>
public class GameTests {
	/// <summary>
	/// A level code that several tests apply through the editor; after applying it with the slider
	/// at 4, the last editor test reads back a code beginning "1,4" where this one begins "1,1".
	/// </summary>
	const string Level1 = "1,1,20,20,4,0,1,1,-5,0,0,-7,11,4,0,7,11,4,11,0,1,11,-10,1,1,10,-1,0,5,0";
	/// <summary>
	/// Console output lands here, so lines from Debug.Log, including each "(sound: name)" that
	/// AudioSource prints, can be counted afterwards.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public GameTests() {
		// A temp file keeps saves from these tests away from the real prefs file.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "ObviraChaseTests.prefs");
		// Leaves the in-memory values non-null and empty, so the lazy Values getter never loads
		// what an earlier test saved to the temp file.
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Engine.quit = false;
		// The console is redirected before Program.Open, so anything logged while the first scene
		// is built is captured too.
		Console.SetOut(log);
		Program.Open();
	}

	/// <summary>
	/// Feeds each console command to Program.Run in order, exactly as a player would type it.
	/// </summary>
	static void Run(params string[] lines) => Array.ForEach(lines, Program.Run);
	static string Text(string name) => Program.Find(name).GetComponentInChildren<Text>().text;
	static string Camera() => UnityEngine.Camera.main.transform.position.ToString();
	static GameObject[] Tagged(string tag) => Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.tag == tag).ToArray();
	static string Places(string tag) => string.Join(" ", Tagged(tag).Select(g => g.transform.position));
	/// <summary>
	/// Splitting on the marker gives one more piece than there are matches: "x(sound: hit)y(sound:
	/// hit)" gives 3 pieces, so a count of 2.
	/// </summary>
	int Count(string sound) => log.ToString().Split(sound).Length - 1;
	/// <summary>
	/// Reads the colour of the last object found with the tag.
	/// </summary>
	static string Colour(string tag) => Tagged(tag).Last().GetComponent<MeshRenderer>().material.color.ToString();

	// Pulls the white ball of level 1 from its top (260 300) to the screen point X Y, lets go, and waits for the balls to stop.
	static void Shoot(string to) => Run("press 260 300", "drag " + to, "release " + to, "frames 400");

	/// <summary>
	/// Enters edit mode, opens the panel that holds the code field, types the code into it and
	/// applies it.
	/// </summary>
	static void ApplyInEditor(string code) => Run("click Btn_Edit", "click Btn_Edit_Save", "type " + code, "click Btn_Settings_Apply");

	[Fact]
	public void TitleShowsRecordsAndTheHowtoInTheMachinesLanguage() {
		// The records are stored before Program.Open so that the title's level buttons are built
		// from them.
		PlayerPrefs.SetInt("LV3ST", 1);
		PlayerPrefs.SetInt("LV3SC", 2);
		PlayerPrefs.SetInt("LV4ST", 1);
		PlayerPrefs.SetInt("LV4SC", 1);
		// ja-JP is not a neutral culture, so systemLanguage takes its parent "ja", whose
		// EnglishName "Japanese" parses to SystemLanguage.Japanese.
		CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
		Program.Open();
		// The invariant culture's English name does not match any enum value, so the second Open
		// gets Unknown and falls back to English.
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Assert.Equal("\nLevel 1\n", Text("Btn_Lv1"));
		Assert.Equal("[Cleared!]\nLevel 3\n HI: 2 Moves", Text("Btn_Lv3"));
		// A score of 1 shows as "Move" and a score of 2 as "Moves".
		Assert.Equal("[Cleared!]\nLevel 4\n HI: 1 Move", Text("Btn_Lv4"));
		Assert.StartsWith("全ての赤いボール", Text("text_howto"));
		Program.Open();
		Assert.StartsWith("Destroy all red/blue balls!", Text("text_howto"));
	}

	[Fact]
	public void PanelsOpenAndClose() {
		Run("click Btn_Close", "click Btn_HowtoClose");
		Assert.Null(Program.Find("Btn_Lv1"));
		Assert.Null(Program.Find("text_howto"));
		Run("click Btn_Start", "click Btn_Howto");
		Assert.NotNull(Program.Find("Btn_Lv10"));
		Assert.NotNull(Program.Find("text_howto"));
	}

	[Fact]
	public void LevelButtonLaysOutItsLevel() {
		Run("click Btn_Lv2");
		Assert.Equal("LEVEL 2", Text("txtMode"));
		Assert.Equal("(-6, 1, -3)", Places("Player"));
		Assert.Equal(6, Tagged("Wall").Length);
		Assert.Equal("(-3, 1, -7)", Tagged("Wall").Last().transform.position.ToString());
		Assert.Equal("(12, 2, 4)", Tagged("Wall").Last().transform.localScale.ToString());
		Assert.Equal("(7, 1, -8) (4, 1, -2)", Places("Plus"));
		Assert.Equal("(7, 1, 1) (4, 1, -5)", Places("Minus"));
		Assert.Equal("Balls: 4", Text("txtBalls"));
		Assert.Equal("1/3 Moves", Text("txtMessage"));
	}

	[Fact]
	public void CameraButtonsMoveAndZoomWithinTheirLimits() {
		Run("click Btn_Lv1", "click Btn_Move_U", "click Btn_Move_L", "click Btn_ZoomOut");
		// Move and zoom steps are 2 units: starting from (0, 20, 0), one up, one left and one zoom
		// out give (-2, 22, 2).
		Assert.Equal("(-2, 22, 2)", Camera());
		Run(Enumerable.Repeat("click Btn_Move_R", 12).Concat(Enumerable.Repeat("click Btn_ZoomIn", 7)).ToArray());
		// Twelve steps right from x = -2 would reach 22 and seven zoom-ins from y = 22 would reach
		// 8, so the x of 20 and the height of 10 are limits.
		Assert.Equal("(20, 10, 2)", Camera());
		Run("click Btn_Move_D", "click Btn_Move_C");
		Assert.Equal("(0, 20, 0)", Camera());
	}

	[Fact]
	public void EditorAddsSelectsMovesResizesRemovesSavesAndApplies() {
		Run("click Btn_Edit", "click Btn_Edit_AddWall");
		Assert.Equal("EDIT MODE", Text("txtMode"));
		Assert.Equal(new Color(224f / 255, 173f / 255, 126f / 255).ToString(), Colour("Wall"));
		Run("click Btn_Edit_Move_R", "click Btn_Edit_EnlargeH");
		Assert.Equal("(1, 1, 0)", Tagged("Wall").Last().transform.position.ToString());
		Assert.Equal("(2, 2, 4)", Tagged("Wall").Last().transform.localScale.ToString());
		// Destroy only queues the object; Engine.Frame removes queued objects at the end of a
		// frame, so one frame has to pass before the walls are counted.
		Run("click Btn_Edit_Remove", "frames 1");
		Assert.Equal(4, Tagged("Wall").Length);
		Assert.Empty(Tagged("EditBtn_Move"));
		Run("click Btn_Edit_AddPlus", "click Btn_Edit_Move_D");
		Assert.Null(Program.Find("Btn_Edit_EnlargeW"));
		Assert.Equal("(-2, 1, -2) (0, 1, -1)", Places("Plus"));
		Assert.Equal("Balls: 3", Text("txtBalls"));
		Run("press 400 400", "release 400 400");
		Assert.Equal(new Color(1, 0, 0).ToString(), Colour("Plus"));
		Assert.Empty(Tagged("EditBtn_Move"));
		Run("press 456 356", "release 456 356");
		Assert.Equal(new Color(106f / 255, 211f / 255, 1).ToString(), Colour("Minus"));
		Run("click Btn_Edit_Remove", "click Btn_Edit_Save");
		string code = "1,3,20,20,4,0,2,0,0,0,0,-10,11,1,0,10,11,1,11,0,1,11,-10,1,1,10,-2,-2,0,-1,";
		Assert.Equal(code, Program.Find<InputField>().text);
		Assert.Equal(code, PlayerPrefs.GetString("EDITDATA", ""));
		// Setting the slider's value calls onValueChanged, which updates the label.
		Run("slide 5");
		Assert.Equal("5", Text("Label"));
		Run("type 1,2,3", "click Btn_Settings_Apply");
		Assert.Equal("ERROR: couldn't apply the code!", Text("txtMessage"));
		Run("click Btn_Edit_Save", "click Btn_Settings_Close");
		Assert.Null(Program.Find("panel_settings"));
		Run("click Btn_Edit_Save", "type " + Level1, "slide 4", "click Btn_Settings_Apply", "click Btn_Edit_Save");
		Assert.Equal("done!", Text("txtMessage"));
		Assert.StartsWith("1,4,20,20,4,0,1,1,-5,0,", Program.Find<InputField>().text);
	}

	[Fact]
	public void EditPlayPlaysTheEditedLevelAndBackKeepsIt() {
		Run("click Btn_Edit", "click Btn_Edit_AddWall", "click Btn_Restart");
		Assert.Equal("EDIT PLAY MODE", Text("txtMode"));
		Assert.Equal(5, Tagged("Wall").Length);
		Assert.NotNull(Tagged("Player")[0].GetComponent<Rigidbody>());
		Run("click Btn_Back");
		Assert.Equal("EDIT MODE", Text("txtMode"));
		Assert.Equal(5, Tagged("Wall").Length);
	}

	[Fact]
	public void AndroidBackKeyClosesThePanelQuitsAndLeavesTheGame() {
		Application.platform = RuntimePlatform.Android;
		Run("click Btn_Lv1", "key escape");
		Assert.NotNull(Program.Find("Btn_Lv1"));
		Run("key escape");
		Assert.Null(Program.Find("Btn_Lv1"));
		Assert.False(Engine.quit);
		Run("key escape");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PinchZoomsAndDragMovesTheCameraWhenCameraMoveIsOn() {
		Run("click Btn_Lv1");
		// Touch and drag camera moves are ignored while this flag is set.
		Program.Find<MainGameManager>().NOCAMERAMOVE = false;
		Input.touches = new[] { new Touch { position = new Vector2(300, 300) }, new Touch { position = new Vector2(500, 300) } };
		Run("frames 1");
		// The two touches go from 200 to 400 pixels apart, a pinch outward.
		Input.touches = new[] { new Touch { position = new Vector2(200, 300), phase = TouchPhase.Moved }, new Touch { position = new Vector2(600, 300), phase = TouchPhase.Moved } };
		Run("frames 1");
		Input.touches = new Touch[0];
		Run("press 400 400", "drag 380 380", "release 380 380");
		Assert.Equal("(1, 19.33, 1)", Camera());
	}

	[Theory]
	[InlineData("1,3,20,20,4,0,1,1,0")]
	[InlineData("2,3,20,20,4,0,1,1,0,0")]
	[InlineData("1,3,20,1010,4,0,1,1,0,0")]
	[InlineData("1,3,20,20,4,0,21,1,0,0")]
	[InlineData("1,3,20,20,4,1,1,1,0,0")]
	public void ABadLevelCodeIsRefusedAndTheLevelStays(string code) {
		ApplyInEditor(code);
		Assert.Equal("ERROR: couldn't apply the code!", Text("txtMessage"));
		Assert.Equal("(0, 1, 0)", Places("Player"));
		Assert.Equal(4, Tagged("Wall").Length);
	}

	[Fact]
	public void ShotLeavesOppositeThePullAndCountsAMove() {
		// This drag pulls further than the cue can stretch, so its length stops at 6.
		Run("click Btn_Lv2", "press 231 216", "drag 659 559");
		Assert.Equal(6, Program.Find("Cue").transform.localScale.x);
		Run("drag 244 144");
		float d = Program.Find("Cue").transform.localScale.x;
		Run("release 244 144");
		Assert.Null(Program.Find("Cue"));
		Vector3 v = Tagged("Player")[0].GetComponent<Rigidbody>().velocity;
		Assert.Equal(0, v.x, 0.01);
		// Rigidbody.AddForce adds force times the 0.02 s step, so this velocity means a force of
		// 80·d² was applied along z.
		Assert.Equal(80 * d * d * 0.02f, v.z, 0.01);
		Run("frames 1");
		Assert.Equal("Wait...", Text("txtMessage"));
		// Each frame multiplies velocities by 1 - 0.5·0.02 = 0.99, so 400 frames leave about
		// 0.99^400 ≈ 1.8% of the shot's speed.
		Run("frames 400");
		Assert.Equal("2/3 Moves", Text("txtMessage"));
	}

	[Fact]
	public void ClearingLevel1BurstsRedAndBlueAndKeepsTheRecord() {
		Run("click Btn_Lv1");
		Shoot("153 300");
		Assert.Empty(Tagged("Plus").Concat(Tagged("Minus")));
		Assert.Equal(2, Count("(sound: hit)"));
		Assert.Equal(2, Count("(sound: explosion)"));
		Assert.Null(Program.Find("Explosion(Clone)"));
		Assert.Equal("Congratulations!\n\nYou've destroyed all balls in 1 Move!\n(NEW RECORD)\n(Developer's best: 1 Move)", Text("txt_result"));
		// These are the keys the title test sets; ST = 1 makes the title button show "[Cleared!]",
		// and SC is the score it shows.
		Assert.Equal(1, PlayerPrefs.GetInt("LV1ST", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("LV1SC", 0));
		Run("click Btn_Restart");
		Shoot("153 300");
		// Clearing again in the same number of moves is not reported as a new record.
		Assert.DoesNotContain("NEW RECORD", Text("txt_result"));
		Run("click Btn_Back");
		Assert.Equal("[Cleared!]\nLevel 1\n HI: 1 Move", Text("Btn_Lv1"));
	}

	[Fact]
	public void UsedUpMovesFailAndRestartAndBackStartOver() {
		Run("click Btn_Lv1");
		Shoot("260 200");
		Assert.Contains("(sound: bounce)", log.ToString());
		Assert.Equal("Failure...\n\n", Text("txt_result"));
		Assert.Equal("You Lose...", Text("txtMessage"));
		Run("click Btn_Restart");
		Assert.Null(Program.Find("panel_result"));
		Assert.Equal("(-5, 1, 0)", Places("Player"));
		Assert.Equal(4, Tagged("Wall").Length);
		Assert.Equal("1/1 Move", Text("txtMessage"));
		Run("click Btn_Back");
		Assert.NotNull(Program.Find("Btn_Lv1"));
		Assert.Equal(0, PlayerPrefs.GetInt("EnterFromGame", -1));
	}

	[Fact]
	public void AClearedEditPlayWritesNoRecordAndNoDevelopersBest() {
		ApplyInEditor(Level1);
		Run("click Btn_Restart");
		Shoot("153 300");
		Assert.Equal("Congratulations!\n\nYou've destroyed all balls in 1 Move!", Text("txt_result"));
		// A default of -1 tells a missing key apart from a stored 0.
		Assert.Equal(-1, PlayerPrefs.GetInt("LV0ST", -1));
	}

	[Fact]
	public void AnAppliedLevelCountsOnlyItsOwnBalls() {
		ApplyInEditor(Level1);
		Run("click Btn_Edit_AddPlus");
		// Adding one plus ball to the applied level gives a count of 3, so no balls from the
		// editor's earlier layout are counted.
		Assert.Equal("Balls: 3", Text("txtBalls"));
	}
}
