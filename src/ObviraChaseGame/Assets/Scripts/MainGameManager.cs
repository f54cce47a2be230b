/*
 * Runs one scene of a top-down ball game in three modes chosen in Start from PlayerPrefs: the
 * level editor, play-testing edited data, or playing a selected level. A level travels as a
 * comma-separated string. loadLevelData parses it, destroys the tagged objects and instantiates
 * the player, walls, Plus and Minus balls. saveEditData writes the scene back into the same format
 * under EDITDATA. In play, Update checks each frame whether the balls have stopped, lets the
 * player drag a cue from the player object to shoot it, counts moves, and shows a result panel
 * when no balls remain or moves run out. In editor mode Update only selects objects, and the
 * button handlers add, move, resize or remove the selection; scene changes hand the next mode over
 * through PlayerPrefs keys set before LoadScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour 
{
	public GameObject panel_settings;
	public GameObject panel_result;
	public Text txt_result;
	public InputField input;
	public Slider slider_maxmove;
	public Camera mainCamera;
	public AudioSource audio;
	public GameObject playerObject;
	public GameObject wallObject;
	public GameObject plusObject;
	public GameObject minusObject;
	public GameObject editPlusObject, editMinusObject, editPlayerObject;
	public GameObject cueObject;
	public GameObject fieldObject;
	public GameObject txtMessage, txtBalls, txtMode;
	public Button retryBtn;
	public Canvas canvas;
	/// <summary>
	/// maxMove is the number of shots a level allows and leftMove counts down one per shot, so
	/// moves used is always maxMove - leftMove.
	/// </summary>
	int maxMove = 3, leftMove = 3;
	/// <summary>
	/// Field size from the level data, stored there in tenths (20 becomes 2.0); editor moves keep
	/// positions within plus or minus (size * 4 + 2).
	/// </summary>
	float fieldwidth, fieldheight;
	float maxCueLength = 6.0f;
	public float cameraDefX, cameraDefY = 20f, cameraDefZ;
	public float cameraMaxX = 20f, cameraMinX = -20f;
	public float cameraMaxZ = 20f, cameraMinZ = -20f;
	public float cameraMaxY = 100f, cameraMinY = 10f;
	/// <summary>
	/// Current camera position; button handlers clamp it with fixCameraPos and resetCamera restores
	/// the cameraDef values.
	/// </summary>
	float cameraX, cameraY = 20f, cameraZ;
	/// <summary>
	/// Distance in pixels between the two pinch touches at the last zoom step.
	/// </summary>
	float lastTouchDistance;
	float lastTouchX, lastTouchY;
	/// <summary>
	/// Shared selection: in the editor the object being edited, in play the player object being
	/// aimed while the cue is shown.
	/// </summary>
	GameObject selectedObject;
	bool isAllBallStopped = true;
	Vector3 tappedPoint;
	/// <summary>
	/// Computed every frame while the pointer is held with the cue shown, and used as the shot
	/// strength and angle on release.
	/// </summary>
	float tappedDistance, tappedDegree;
	bool cameraMoving;
	/// <summary>
	/// The last loaded or saved level string, which restart reloads.
	/// </summary>
	string currentLevelData = string.Empty;
	float cameraMoveDistance = 2f;
	float cameraZoomDistance = 10f;
	/// <summary>
	/// Number of Plus and Minus objects; adjusted by hand in the editor and recounted every play
	/// frame by chkIsAllBallStopped.
	/// </summary>
	int countOfBalls;
	bool isEditorMode;
	bool isEditPlayMode;

	int currentLevel, currentHighScore;
	/// <summary>
	/// When true, pinch zoom and drag panning are skipped; the camera buttons still move the
	/// camera.
	/// </summary>
	public bool NOCAMERAMOVE = true;

	// Use this for initialization
	void Start () 
	{
		Debug.Log("MainGameManger has start.");
		cueObject.SetActive (false);
		leftMove = maxMove;
		resetCamera ();

		string tmpModeTitle = string.Empty;
		string tmpLoadData = string.Empty;

		// MODE_EDITOR set to 1 opens the editor. Otherwise PLAYMODE "EDITPLAY" play-tests the
		// edited data, and any other value plays the level in LEVELDATA.
		isEditorMode = PlayerPrefs.GetInt ("MODE_EDITOR", 0) == 1;

		if (isEditorMode) {
			Debug.Log ("EEE");
			tmpModeTitle = "EDIT MODE";
			tmpLoadData = PlayerPrefs.GetString ("EDITDATA", string.Empty);
			// In the editor the retry button shows a play symbol, because OnRestartBtnClick there
			// starts a play-test instead of a reload.
			retryBtn.GetComponentInChildren<Text> ().text = "►";
			isEditPlayMode = false;
		} else {
			string gameMode = PlayerPrefs.GetString ("PLAYMODE", string.Empty);
			if (gameMode.Equals ("EDITPLAY")) {
				tmpModeTitle = "EDIT PLAY MODE";
				tmpLoadData = PlayerPrefs.GetString ("EDITDATA", string.Empty);
				retryBtn.GetComponentInChildren<Text> ().text = "↺";
				isEditPlayMode = true;
			} else {
			
				currentLevel = PlayerPrefs.GetInt ("SELECTEDLEVEL", 0);
				currentHighScore = PlayerPrefs.GetInt ("LV" + currentLevel + "SC", 0);
			
				tmpLoadData = PlayerPrefs.GetString ("LEVELDATA", string.Empty);

				retryBtn.GetComponentInChildren<Text> ().text = "↺";
				isEditPlayMode = false;
				tmpModeTitle = "LEVEL " + currentLevel;
			}
		}

		txtMode.GetComponent<Text> ().text = tmpModeTitle;

		// editorの時だけの表示変更
		if (!isEditorMode) {
			// FindObjectsOfType returns only active objects, so this hides the add buttons outside
			// the editor. The move buttons below are hidden in every mode until something is
			// selected.
			foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
				if (obj.tag.Equals ("EditBtn_Add")) {
					obj.SetActive (false);
				}
			}
		}

		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
			if (obj.tag.Equals ("EditBtn_Move")) {
				obj.SetActive (false);
			}
		}

		// An empty string here makes loadLevelData use its built-in default layout.
		loadLevelData (tmpLoadData);

		if (isEditorMode) {
			// Update in editor mode never refreshes the ball text, so it is shown once here and
			// again after each add or remove.
			showBallCount ();
			txtMessage.GetComponent<Text> ().text = string.Empty;
		} else {
			audio.Play ();
		}
	}

	/// <summary>
	/// Type 0 adds a wall, 1 a Plus ball and 2 a Minus ball, each at (0,1,0). The new object is
	/// selected at once so the move buttons act on it, and only balls change the count.
	/// </summary>
	public void onAddBtnClick(int type)
	{
		switch(type)
		{
		case 0:	//wall
			GameObject wall = Instantiate (wallObject);
			wall.transform.localPosition = new Vector3 (0, 1, 0); 
			// A scale of 2 saves as a half-length of 1, the smallest size the shrink buttons
			// allow.
			wall.transform.localScale = new Vector3 (2, 2, 2);
			edit_SelectObject (wall);
			break;
		case 1:	//plus
			GameObject plus = Instantiate (editPlusObject);
			plus.transform.localPosition = new Vector3 (0, 1, 0); 
			edit_SelectObject (plus);
			countOfBalls++;
			showBallCount ();
			break;
		case 2:	//minus
			GameObject minus = Instantiate (editMinusObject);
			minus.transform.localPosition = new Vector3 (0, 1, 0); 
			edit_SelectObject (minus);
			countOfBalls++;
			showBallCount ();
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Type 0 only closes the panel and type 1 applies the text in the input field; maxMove is
	/// taken from the slider only after the data parses.
	/// </summary>
	public void onSettingsBtnClick(int type)
	{
		switch(type)
		{
		case 0:	//close btn
			panel_settings.SetActive (false);
			break;
		case 1:	//input level data
			panel_settings.SetActive (false);
			if (loadLevelData (input.text)) {
				maxMove = (int)(slider_maxmove.value);
				txtMessage.GetComponent<Text> ().text = "done!";
			} else {
				txtMessage.GetComponent<Text> ().text = "ERROR: couldn't apply the code!";
			}
			break;
		case 2:
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Codes 10 and 11 widen a wall along x or z, 16 and 17 narrow it, 12 to 15 move the selection
	/// one unit up, left, down or right, 20 deletes it, and 99 saves. Only 99 works with nothing
	/// selected.
	/// </summary>
	public void onEditMoveBtnClick(int type)
	{
		if (selectedObject == null && type != 99) 
		{
			Debug.Log ("NOT SELECTED.");
			return;
		}
		switch(type)
		{
		case 10:
			Vector3 scale10 = selectedObject.transform.localScale;
			// Sizes change in steps of 2 between 2 and 200, so they stay even and the halved
			// values saved by saveEditData stay whole.
			if (scale10.x < 200)
				scale10.x += 2;
			selectedObject.transform.localScale = scale10;
			break;
		case 11:
			Vector3 scale11 = selectedObject.transform.localScale;
			if(scale11.z < 200)
				scale11.z += 2;
			selectedObject.transform.localScale = scale11;
			break;
		case 12:
			Vector3 pos12 = selectedObject.transform.localPosition;
			// With fieldheight 2.0 the limit is 10, so integer positions stop at 10; the other
			// directions stop at -10 in the same way.
			if(pos12.z < fieldheight * 2 * 2 + 2)
				pos12.z += 1;
			selectedObject.transform.localPosition = pos12;
			break;
		case 13:
			Vector3 pos13 = selectedObject.transform.localPosition;
			if(pos13.x > -(fieldwidth * 2 * 2) - 2)
				pos13.x -= 1;
			selectedObject.transform.localPosition = pos13;
			break;
		case 14:
			Vector3 pos14 = selectedObject.transform.localPosition;
			if(pos14.z > -(fieldheight * 2 * 2) - 2)
				pos14.z -= 1;
			selectedObject.transform.localPosition = pos14;
			break;
		case 15:
			Vector3 pos15 = selectedObject.transform.localPosition;
			if(pos15.x < fieldwidth * 2 * 2 + 2)
				pos15.x += 1;
			selectedObject.transform.localPosition = pos15;
			break;
		case 16:
			Vector3 scale16 = selectedObject.transform.localScale;
			if (scale16.x > 2)
				scale16.x -= 2;
			selectedObject.transform.localScale = scale16;
			break;
		case 17:
			Vector3 scale17 = selectedObject.transform.localScale;
			if(scale17.z > 2)
				scale17.z -= 2;
			selectedObject.transform.localScale = scale17;
			break;
		case 20:
			// Only balls count toward countOfBalls, so deleting a wall or the player leaves the
			// count alone.
			if(selectedObject.tag.Equals("Plus") || selectedObject.tag.Equals("Minus"))
			{
				countOfBalls--;
				showBallCount();
			}
			Destroy (selectedObject);
			// Hides the move buttons, so another object must be selected before they can be used
			// again.
			foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) 
			{
				if (obj.tag.Equals("EditBtn_Move")) 
				{
					obj.SetActive (false);
				}
			}
			break;
		case 99:	//save btn
			saveEditData ();
			if(panel_settings != null)
				panel_settings.SetActive (true);
			break;
		default:
			break;
		}
	}

	void saveEditData()
	{
		// Format: version 1, maxMove, field width and height times 10, wall count, a reserved 0,
		// Plus count and Minus count, player x and z, then x, z and both half-lengths for each
		// wall, then x and z for each Plus and for each Minus. Every value is cut to an int.
		string str = "1," + maxMove + ",";
		str += (int)(fieldObject.transform.localScale.x*10) + "," + (int)(fieldObject.transform.localScale.z*10) + ",";

		int wallCount = 0;
		int plusCount = 0;
		int minusCount = 0;
		// The counts come from a separate pass over the scene, so they match the lists written
		// below only while the set of tagged objects stays the same between passes.
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) 
		{
			if (obj.tag.Equals ("Wall")) wallCount++;
			if (obj.tag.Equals ("Plus")) plusCount++;
			if (obj.tag.Equals ("Minus")) minusCount++;
		}
		str += "" + wallCount + ",0," + plusCount + "," + minusCount + ",";

		// With no Player-tagged object the position saves as 0,0; with several, the last one found
		// wins.
		int playerx = 0, playery = 0;
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			if (obj.tag.Equals ("Player")) {
				playerx = (int)obj.transform.localPosition.x;
				playery = (int)obj.transform.localPosition.z;
			}
		}
		str += playerx + ",";
		str += playery + ",";

		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			if (obj.tag.Equals ("Wall")) {
				str += (int)obj.transform.localPosition.x + ",";
				str += (int)obj.transform.localPosition.z + ",";
				// Stored halved because loadLevelData doubles wall lengths.
				str += (int)(obj.transform.localScale.x/2) + ",";
				str += (int)(obj.transform.localScale.z/2) + ",";
			}
		}

		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) 
		{
			if (obj.tag.Equals ("Plus")) 
			{
				str += (int)obj.transform.localPosition.x + ",";
				str += (int)obj.transform.localPosition.z + ",";
			}
		}
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) 
		{
			if (obj.tag.Equals ("Minus")) 
			{
				str += (int)obj.transform.localPosition.x + ",";
				str += (int)obj.transform.localPosition.z + ",";
			}
		}

		Debug.Log("STR>"+str);
		// Also fills the settings input and slider, so the save panel shows the code just written.
		input.text = str;
		slider_maxmove.value = maxMove;
		currentLevelData = str;
		PlayerPrefs.SetString ("EDITDATA", str);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Returns false, with the scene untouched, when the first ten values fail a check: fewer than
	/// ten values, version other than 1, a field size over 100 (raw value over 1000), more than 50
	/// walls or 20 of either ball type, or a reserved value other than 0.
	/// </summary>
	bool loadLevelData(string s)
	{
		string text = s;
		if (s.Equals (string.Empty)) {
			Debug.Log ("NO LEVELDATA. USE DEFAULT.");
			// Traced: version 1, 3 moves, a 2.0 by 2.0 field, 4 walls, 1 Plus, 1 Minus and the
			// player at (0,0), then four walls of four values each and the two ball positions.
			text = "1,3,20,20,4,0,1,1,0,0,0,-10,11,1,0,10,11,1,11,0,1,11,-10,1,1,10,-2,-2,2,2";
		} else {
			Debug.Log ("LEVELDATA: " + text);
		}

		// Stored before the checks, so even a string that fails becomes what restart reloads.
		currentLevelData = text;

		var sarray = text.Split (',');
		Debug.Log ("sarray.Length: " + sarray.Length);
		if (sarray.Length < 10) {
			Debug.Log ("ERROR: header invalid.");
			return false;
		}
		int version = int.Parse (sarray [0]);
		if (version != 1) {
			Debug.Log ("ERROR: version invalid.");
			return false;
		}
		if (int.Parse (sarray [2])/10f > 100 ||
		    int.Parse (sarray [3])/10f > 100) 
		{
			Debug.Log ("ERROR: too large fieldsize.");
			return false;
		}
		if (int.Parse (sarray [4]) > 50 ||
		    int.Parse (sarray [6]) > 20 ||
		    int.Parse (sarray [7]) > 20) 
		{
			Debug.Log ("ERROR: too much objects.");
			return false;
		}

		int wallCount = int.Parse (sarray [4]);
		int reserved = int.Parse (sarray[5]);
		if (reserved != 0) {
			Debug.Log ("ERROR: reserved field invalid.");
			return false;
		}

		int mm = int.Parse (sarray [1]);
		fieldwidth = int.Parse (sarray [2])/10.0f;
		fieldheight = int.Parse (sarray [3])/10.0f;
		int plusCount = int.Parse (sarray [6]);
		int minusCount = int.Parse (sarray [7]);

		maxMove = mm;
		leftMove = maxMove;
		fieldObject.transform.localScale = new Vector3 (fieldwidth, 1f, fieldheight);
		countOfBalls = 0;
		// Runs before anything is instantiated, so only the old level's objects are destroyed.
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			if (obj.tag.Equals ("Wall")
			    || obj.tag.Equals ("Plus")
			    || obj.tag.Equals ("Minus")
			    || obj.tag.Equals ("Player")) {
				Destroy (obj);
			}
		}
		float pPosx = int.Parse (sarray [8]);
		float pPosy = int.Parse (sarray [9]);
		GameObject player;
		if (isEditorMode) {
			player = Instantiate (editPlayerObject);
		}else{
			player = Instantiate (playerObject);
		}
		// Every object sits at height 1; the second saved coordinate is the world z.
		player.transform.localPosition = new Vector3 (pPosx, 1, pPosy);

		// Index 10 is the first body value. Walls take four values each and balls two, so with 4
		// walls the Plus data starts at index 26.
		int currentDataNum = 10;
		for (int i = wallCount; i > 0; i--) {
			int posx = int.Parse (sarray [currentDataNum]);
			int posy = int.Parse (sarray [currentDataNum + 1]);
			int lenx = int.Parse (sarray [currentDataNum + 2]);
			int lenz = int.Parse (sarray [currentDataNum + 3]);
			GameObject wall = Instantiate (wallObject);
			wall.transform.localPosition = new Vector3 (posx, 1, posy); 
			// Saved lengths are halves, so 11 becomes a scale of 22.
			wall.transform.localScale = new Vector3 (lenx * 2, 2, lenz * 2);
			currentDataNum += 4;
		}
		for (int i = plusCount; i > 0; i--) {
			int posx = int.Parse (sarray [currentDataNum]);
			int posy = int.Parse (sarray [currentDataNum + 1]);
			GameObject plus;
			if (isEditorMode) {
				plus = Instantiate (editPlusObject);
			}else{
				plus = Instantiate (plusObject);
			}
			plus.transform.localPosition = new Vector3 (posx, 1, posy); 
			countOfBalls++;
			currentDataNum += 2;
		}
		for (int i = minusCount; i > 0; i--) {
			int posx = int.Parse (sarray [currentDataNum]);
			int posy = int.Parse (sarray [currentDataNum + 1]);
			GameObject minus;
			if (isEditorMode) {
				minus = Instantiate (editMinusObject);
			} else {
				minus = Instantiate (minusObject);
			}
			minus.transform.localPosition = new Vector3 (posx, 1, posy); 
			countOfBalls++;
			currentDataNum += 2;
		}
		Debug.Log ("loaddata> number of plus:" + plusCount + ", minus:" + minusCount);
		return true;
	}

	void resetCamera()
	{
		cameraX = cameraDefX;
		cameraY = cameraDefY;
		cameraZ = cameraDefZ;
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	//全てのボールが静止するとtrue
	bool chkIsAllBallStopped()
	{
		// Treats a speed above 1 as moving. Slower nonzero velocities are zeroed so nothing creeps
		// forever, and countOfBalls is recounted from Plus and Minus objects as a side effect.
		Rigidbody rb;
		bool result = true;
		countOfBalls = 0;
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
			if (obj.tag.Equals ("Plus")
			    || obj.tag.Equals ("Minus")
			    || obj.tag.Equals ("Player")) {
				if (!obj.tag.Equals ("Player")) {
					countOfBalls++;
				}
				rb = obj.GetComponent<Rigidbody> ();
				if (rb.velocity.magnitude > 1) {
					result = false;
				} else if (rb.velocity.magnitude != 0) {
					rb.velocity = Vector3.zero;
				}
			}
		}
		return result;
	}

	void showBallCount()
	{
		// "Ball" is singular for 0 or 1 and plural from 2 up.
		txtBalls.GetComponent<Text>().text = "Ball"+((countOfBalls<=1)?string.Empty:"s")+": "+countOfBalls;
	}

	void fixCameraPos()
	{
		// Clamps each axis into its min and max separately.
		if (cameraX > cameraMaxX)
			cameraX = cameraMaxX;
		if (cameraY > cameraMaxY)
			cameraY = cameraMaxY;
		if (cameraZ > cameraMaxZ)
			cameraZ = cameraMaxZ;

		if (cameraX < cameraMinX)
			cameraX = cameraMinX;
		if (cameraY < cameraMinY)
			cameraY = cameraMinY;
		if (cameraZ < cameraMinZ)
			cameraZ = cameraMinZ;
	}

	//zoom-Inボタンクリック時
	public void OnZoomInBtnClick()
	{
		// Zoom moves the camera height by cameraMoveDistance, so zooming in lowers the camera
		// toward the field.
		cameraY -= cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	//zoom-Outボタンクリック時
	public void OnZoomOutBtnClick()
	{
		cameraY += cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	public void OnMoveLeftBtnClick()
	{
		cameraX -= cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	public void OnMoveRightBtnClick()
	{
		cameraX += cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	public void OnMoveUpBtnClick()
	{
		cameraZ += cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	public void OnMoveDownBtnClick()
	{
		cameraZ -= cameraMoveDistance;
		fixCameraPos ();
		mainCamera.transform.localPosition = new Vector3 (cameraX, cameraY, cameraZ);
	}

	public void OnMoveCenterBtnClick()
	{
		resetCamera ();
	}

	//Back Button Clicked
	public void OnBackBtnClick()
	{
		// Leaving a play-test returns to the editor in this scene. Leaving the editor saves first,
		// and leaving a level sets EnterFromGame; both of these go to the title scene.
		if (isEditPlayMode) {
			PlayerPrefs.SetInt ("MODE_EDITOR", 1);
			PlayerPrefs.SetString ("PLAYMODE", string.Empty);
			PlayerPrefs.Save ();
			SceneManager.LoadScene("MainScene");
		} else {
			if (isEditorMode) {
				saveEditData ();
			} else {
				PlayerPrefs.SetInt ("EnterFromGame", 1);
				PlayerPrefs.Save ();
			}
			SceneManager.LoadScene ("Scene_Title");
		}
	}

	void saveCurrentState()
	{
		saveEditData();
	}

	//Restart Button Clicked
	public void OnRestartBtnClick()
	{
		// In the editor, restart saves and reloads this scene as a play-test of that data. In play
		// it reloads the current string in place, which also resets leftMove.
		if (isEditorMode) {
			saveCurrentState ();
			PlayerPrefs.SetInt ("MODE_EDITOR", 0);
			PlayerPrefs.SetString ("PLAYMODE", "EDITPLAY");
			PlayerPrefs.Save ();
			SceneManager.LoadScene("MainScene");
		} else {
			if (panel_result.activeSelf) {
				panel_result.SetActive (false);
			}
			loadLevelData (currentLevelData);
		}
	}

	/// <summary>
	/// True only if some UI element under the screen point has a name starting with "Btn", so other
	/// UI does not block taps on the world.
	/// </summary>
	public static bool IsUGUIHit(Vector3 _scrPos)
	{
		PointerEventData pointer = new PointerEventData( EventSystem.current );
		pointer.position = _scrPos;
		List<RaycastResult> objectsHit = new List<RaycastResult>();
		EventSystem.current.RaycastAll( pointer, objectsHit );

		bool isHit=false;
		foreach(var go in objectsHit) {
			GameObject gobj=go.gameObject;
			if(gobj.name.StartsWith("Btn")) {
				Debug.Log("hasHitToButton");
				isHit=true;
				break;
			}
		}
		return isHit;
	}

	//【edit】物体の選択
	void edit_SelectObject(GameObject obj)
	{
		// Releasing the previous selection first restores its normal colour. Resize buttons appear
		// only for walls and the remove button never for the player, then the selection is tinted
		// a lighter colour.
		if (selectedObject != null) {
			edit_ReleaseSelectedObject();
		}
		selectedObject = obj;
		bool isWall;
		if (obj.tag.Equals ("Wall")) {
			isWall = true;
		}else {
			isWall = false;
		}
		// Transform.Find looks only at direct children of the canvas, so these buttons must sit
		// right under it.
		canvas.transform.Find ("Btn_Edit_EnlargeW").gameObject.SetActive (isWall);
		canvas.transform.Find ("Btn_Edit_EnlargeH").gameObject.SetActive (isWall);
		canvas.transform.Find ("Btn_Edit_EnsmallW").gameObject.SetActive (isWall);
		canvas.transform.Find ("Btn_Edit_EnsmallH").gameObject.SetActive (isWall);
		canvas.transform.Find ("Btn_Edit_Move_U").gameObject.SetActive (true);
		canvas.transform.Find ("Btn_Edit_Move_L").gameObject.SetActive (true);
		canvas.transform.Find ("Btn_Edit_Move_D").gameObject.SetActive (true);
		canvas.transform.Find ("Btn_Edit_Move_R").gameObject.SetActive (true);
		if(selectedObject.tag != "Player")
			canvas.transform.Find ("Btn_Edit_Remove").gameObject.SetActive (true);
		MeshRenderer mr = selectedObject.GetComponent<MeshRenderer> ();
		if (selectedObject.tag == "Wall") {
			mr.material.color = new Color (224f / 255, 173f / 255, 126f / 255);
		} else if (selectedObject.tag == "Plus") {
			mr.material.color = new Color (1f, 0.5f, 0.5f);
		} else if (selectedObject.tag == "Minus") {
			mr.material.color = new Color (106f / 255, 211f / 255, 1f);
		} else if (selectedObject.tag == "Player") {
			mr.material.color = new Color (0.8f, 0.8f, 0.8f);
		}
	}

	/// <summary>
	/// Restores each tag's normal colour, the counterpart of the tints in edit_SelectObject, clears
	/// the selection and hides every move button.
	/// </summary>
	void edit_ReleaseSelectedObject()
	{
		if (selectedObject == null)
			return;
		MeshRenderer mr = selectedObject.GetComponent<MeshRenderer> ();
		if (selectedObject.tag == "Wall") {
			mr.material.color = new Color (124f / 255, 73f / 255, 26f / 255);
		} else if (selectedObject.tag == "Plus") {
			mr.material.color = new Color (1f, 0, 0);
		} else if (selectedObject.tag == "Minus") {
			mr.material.color = new Color (6f / 255, 111f / 255, 1f);
		} else if (selectedObject.tag == "Player") {
			mr.material.color = new Color (1f, 1f, 1f);
		}
		selectedObject = null;
		foreach (GameObject obj in FindObjectsOfType(typeof(GameObject))) {
			if (obj.tag.Equals ("EditBtn_Move")) {
				obj.SetActive (false);
			}
		}
	}

	void Update_EditMode()
	{
		// Clicks are ignored while the settings panel is open.
		if (panel_settings != null) {
			if (panel_settings.activeSelf) {
				return;
			}
		}
		if (Input.GetMouseButtonDown (0)) {
			txtMessage.GetComponent<Text> ().text = string.Empty;
			if (IsUGUIHit (Input.mousePosition)) {
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit hit = new RaycastHit ();
			// Clicking a tagged object selects it and clicking the Plane clears the selection; any
			// other hit changes nothing.
			if (Physics.Raycast (ray, out hit)) {
				GameObject obj = hit.collider.gameObject;
				Debug.Log ("obj: " + obj.name + " has pushed! tag: " + obj.tag);
				if (obj.tag.Equals ("Wall")
				   || obj.tag.Equals ("Plus")
				   || obj.tag.Equals ("Minus")
				   || obj.tag.Equals ("Player")) {
					if (selectedObject != null) {
						edit_ReleaseSelectedObject ();
					}
					edit_SelectObject (obj);
				} else if (obj.tag.Equals ("Plane")) {
					edit_ReleaseSelectedObject ();
				}
			}
		}
	}
	// Update is called once per frame
	void Update () 
	{
		//back button
		if (Application.platform == RuntimePlatform.Android 
		    && Input.GetKeyDown (KeyCode.Escape)) {
			// The Android back key acts like the back button.
			OnBackBtnClick ();
			return;
		}

		//edit mode
		if (isEditorMode) {
			Update_EditMode ();
			return;
		}

		// An open result panel freezes play until restart or back.
		if (panel_result != null) {
			if (panel_result.activeSelf) {
				return;
			}
		}

		isAllBallStopped = chkIsAllBallStopped ();

		if (isAllBallStopped) {
			// The level ends once everything has stopped and either no balls remain or no moves
			// are left.
			if (countOfBalls == 0 || leftMove == 0) {
				if (panel_result.activeSelf == false
				    && txtMessage.GetComponent<Text>().text == "Wait...") {
					string resultString;
					if (countOfBalls == 0) {
						resultString = "Congratulations!\n\n";
						// Moves used is maxMove - leftMove; with maxMove 3 and leftMove 1 this
						// reads "2 Moves".
						resultString += "You've destroyed all balls in " + (maxMove - leftMove) + " Move" + ((maxMove - leftMove) <= 1 ? string.Empty : "s") + "!";
						if (!isEditPlayMode) {
							if (currentLevel >= 1 && currentLevel <= 10) {
								// LV<n>ST marks the level as cleared. LV<n>SC keeps the lowest
								// move count, with 0 meaning no record, and only levels 1 to 10
								// are stored.
								PlayerPrefs.SetInt ("LV" + currentLevel + "ST", 1);
								int savedSC = PlayerPrefs.GetInt ("LV" + currentLevel + "SC", 0);
								if (savedSC == 0 || savedSC > (maxMove - leftMove)) {
									PlayerPrefs.SetInt ("LV" + currentLevel + "SC", (maxMove - leftMove));
									resultString += "\n(NEW RECORD)";
								}
							} else {
								Debug.Log ("unexpected level number!!");
							}
						}
						//開発者のハイスコア
						int[] devHighScore = new int[11];
						devHighScore [1] = 1;
						devHighScore [2] = 1;
						devHighScore [3] = 1;
						devHighScore [4] = 1;
						devHighScore [5] = 2;
						devHighScore [6] = 1;
						devHighScore [7] = 2;
						devHighScore [8] = 2;
						devHighScore [9] = 1;
						devHighScore [10] = 1;
						// In a play-test currentLevel is never read in Start, so it stays 0 and no
						// developer score is shown.
						if (currentLevel >= 1 && currentLevel <= 10) {
							resultString += "\n(Developer's best: " + devHighScore [currentLevel] + " Move" +
								((devHighScore [currentLevel] <= 1) ? string.Empty : "s") + ")";
						}
					} else {
						resultString = "Failure...\n\n";
					}
					txt_result.text = resultString;
					panel_result.SetActive (true);
				}
			}
		}
		txtBalls.GetComponent<Text>().text = "Ball"+((countOfBalls<=1)?string.Empty:"s")+": "+countOfBalls;
		if (!isAllBallStopped) {
			txtMessage.GetComponent<Text> ().text = "Wait...";
		} else if (countOfBalls == 0) {
			txtMessage.GetComponent<Text> ().text = "You Win!";
		} else if (leftMove > 0) {	
			// Shows the move about to be made: maxMove 3 and leftMove 3 give "1/3 Moves".
			txtMessage.GetComponent<Text> ().text = string.Empty + (maxMove - leftMove + 1) + "/" + maxMove
				+ " Move" + ((maxMove <= 1) ? string.Empty : "s");
		} else {
			txtMessage.GetComponent<Text> ().text = "You Lose...";
		}

		if(Input.touchCount >= 2){
			//タッチ
			//カメラ移動が無効でなければzoom-in/out
			if (!NOCAMERAMOVE) {

				cameraMoving = false;
				Touch t0 = Input.GetTouch (0);
				Touch t1 = Input.GetTouch (1);
				//2点目のタッチをしてきたとき
				if(t1.phase == TouchPhase.Began){
					// When the second finger lands, its distance becomes the baseline for the
					// pinch.
					lastTouchDistance = Vector2.Distance (t0.position, t1.position);
				}else if(t0.phase == TouchPhase.Moved && t1.phase == TouchPhase.Moved){
					float newLength = Vector2.Distance (t0.position, t1.position);
					// Spreading the fingers lowers cameraY, so the camera zooms in, by one unit
					// per 300 pixels of change. When clamped, the baseline resets so reversing the
					// pinch responds at once.
					cameraY += (lastTouchDistance - newLength) / 300.0f;
					if(cameraY < cameraMinY){
						cameraY = cameraMinY;
						lastTouchDistance = newLength;
					}
					if(cameraY > cameraMaxY){
						cameraY = cameraMaxY;
						lastTouchDistance = newLength;
					}
					mainCamera.transform.localPosition = new Vector3 (
						cameraX, cameraY, cameraZ);					
				}
			}
		}else{
			if(Input.GetMouseButtonDown(0)){
				lastTouchX = Input.mousePosition.x;
				lastTouchY = Input.mousePosition.y;
				// Shots are only taken when everything has stopped and moves remain; pressing on
				// the player shows the cue at its position.
				if (isAllBallStopped && leftMove > 0) {
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit hit = new RaycastHit ();
					if (Physics.Raycast (ray, out hit)) {
						GameObject obj = hit.collider.gameObject;
						Debug.Log ("obj: " + obj.name + " has pushed! tag: " + obj.tag);
						if (obj.tag.Equals ("Player")) {
							cueObject.transform.position = obj.transform.position;

							cueObject.SetActive (true);
							selectedObject = obj;
						} else {	//プレイヤーが無ければカメラ移動
							cameraMoving = true;
						}
					}
				}
			}else if(Input.GetMouseButtonUp(0)){
				// Release fires only if a cue was shown for a chosen player, and each shot uses
				// one move.
				cameraMoving = false;
				if (cueObject.activeSelf && selectedObject != null) {
					//リジッドボディ取得
					Rigidbody rb = selectedObject.GetComponent<Rigidbody> ();
					//距離*距離で力を算出
					float force = 80.0f * tappedDistance * tappedDistance;
					// Force grows with the square of the distance: 2 gives 320 and the cap of 6
					// gives 2880.
					Debug.Log ("dist: " + tappedDistance + ", force: " + force);
					//力加える
					float ax = force * Mathf.Cos (tappedDegree * Mathf.Deg2Rad);
					float az = force * Mathf.Sin (tappedDegree * Mathf.Deg2Rad);
					// (cos, 0, -sin) of tappedDegree is the cue's local x axis after the rotation
					// set while aiming, so the push follows the cue.
					rb.AddForce (
						ax,
						0,
						-az);
					selectedObject = null;
					cueObject.SetActive (false);
					leftMove--;
				}

			}
			if(Input.GetMouseButton(0)){
				if (cueObject.activeSelf) {
					// Each frame the cue is held, the Plane hit under the pointer sets the aim.
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit[] hits = Physics.RaycastAll(ray);
					for(int i = 0; i < hits.Length; i++){
						if(hits[i].collider.gameObject.tag.Equals("Plane")){
							tappedPoint = hits[i].point;
							tappedDistance = Vector3.Distance(tappedPoint, selectedObject.transform.position);
							// Half the drag length, capped at maxCueLength, so any drag of 12
							// units or more gives full strength; the cue's x scale shows it.
							tappedDistance*=0.5f;
							if(tappedDistance > maxCueLength){
								tappedDistance = maxCueLength;
							}
							cueObject.transform.localScale = new Vector3(tappedDistance,1,1);
							
							float rad = Mathf.Atan2 (-tappedPoint.x + selectedObject.transform.position.x,
								-tappedPoint.z + selectedObject.transform.position.z);
							// The angle of the vector from the pointed spot to the player, turned
							// into a Y rotation. Pointing straight toward -z of the player gives
							// -90 degrees, which pushes the player toward +z, away from the drag.
							tappedDegree = rad * Mathf.Rad2Deg - 90;
							cueObject.transform.rotation =  Quaternion.AngleAxis(tappedDegree,Vector3.up);
						}
					}
				}else if(!NOCAMERAMOVE){
					// Panning converts the pointer's pixel change to world units by dividing by
					// 20, and moves the camera against the drag so the field follows the pointer.
					float moveX = lastTouchX - Input.mousePosition.x;
					float moveY = lastTouchY - Input.mousePosition.y;
					lastTouchX = Input.mousePosition.x;
					lastTouchY = Input.mousePosition.y;
					cameraX += moveX/20;
					cameraZ += moveY/20;
					mainCamera.transform.localPosition = new Vector3 (
						cameraX, cameraY, cameraZ);
				}
			}
		}
	}
}
