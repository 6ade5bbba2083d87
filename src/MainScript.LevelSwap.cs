/*
 * Rebuilds the game board from the current level definition, copies a level into the player's own
 * level table, and runs the transition into a stage. levelSwap parses one item code per wall from
 * oLevel.itemsDef. It first strips old props and triggers, then creates new ones and sets each
 * wall's target state. A second pass animates the walls toward those targets, and a last pass
 * places the balls. nSwappingIndex works as a token: a swap that finds it changed stops at its
 * next check. levelAdd writes a level row through SQLite, then reloads stage "0". stageLoad
 * optionally fades and pauses before handing off to stageLoadAfter and GUISwapMode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityScript.Lang;

public partial class MainScript : MonoBehaviour {

	/// <summary>
	/// Coroutine that rebuilds the board; an animationName of "direct" removes every wait, so walls
	/// and balls are placed without pacing.
	/// </summary>
	public IEnumerator levelSwap (int levelIndex, string animationName) {
		int i;
		int dataIndex;
		if(nSwappingIndex == levelIndex) {
			// bBallIsMoving stays true for the whole rebuild and is cleared only at the end, so a
			// swap that is cut short leaves it set.
			bBallIsMoving = true;
			ShotsUpdate(0);
			nBallsExited = 0;
			GameObject currentObject;
			string[] levelItems;
			string[] itemParts;
			string[] ballParts;
			int ballX;
			int ballY;
			string itemCode;
			string binaryStates;
			int stateDigit;
			int targetState; int swapMode;
			string propType;
			// Declared outside the wall loop, so a bumper with unknown data, or a later switch,
			// teleporter or exit, spawns with the last angle set.
			int baseAngle = 0;
			string triggerCode;
			string triggerData;
			int dataX = 0;
			int dataY = 0;
			if(nSwappingIndex == levelIndex) {
				// Entries are read by wall index, so itemsDef needs at least Walls.Length entries.
				levelItems = oLevel.itemsDef.Split(';');
				nCpt =  0;
				selector.hide();
				// The old level's props and trigger objects are destroyed before parsing, because
				// every wall's trigger fields are overwritten below.
				for (i = 0; i < Walls.Length ; i++) {
					if (Walls[i].trigger != null) {
						Destroy(Walls[i].triggerObject);
						Walls[i].triggerObject = null;
					}
					if (Walls[i].prop != null) {
						Walls[i].sPropType = "0";
						Destroy(Walls[i].prop);
						Walls[i].prop = null;
					}
				}
				if (aLevelExits.Count >0) aLevelExits.Clear();
				nBallsCount = 0;
				// A level without its own theme inherits the stage theme; the theme is applied
				// only when it differs from the one already loaded.
				if (oLevel.theme == "") oLevel.theme = oStage.theme;
				if ( oLevel.theme != "" && oLevel.theme != oTheme.codeName ) stageThemeApply(oLevel.theme);
				for (i = 0; i < Walls.Length ; i++) {
					if (nSwappingIndex != levelIndex) yield break;
					itemCode = levelItems[i];
					// Item code layout after an optional four-character prefix that starts with a
					// backslash: target state, prop type, swap mode, state digit, trigger code,
					// then trigger data. For example "20305b2" gives target 2, no prop, swap mode
					// 3, state digit 5, bumper, data "2".
					if (itemCode.Substring(0,1) == "\\") itemCode = itemCode.Substring(4);
					targetState = int.Parse(itemCode.Substring(0,1));
					swapMode = int.Parse(itemCode.Substring(2,1));
					// A swap mode of 0 is stored as 3.
					if (swapMode == 0) swapMode =3;
					binaryStates = itemCode.Substring(3,1);
					stateDigit = int.Parse(binaryStates);
					// The state digit becomes a three-character binary mask, for example 5 gives
					// "101", 2 gives "10" padded to "010", and 0 gives "000". Digits 8 and 9 give
					// four characters and are not padded.
					binaryStates = System.Convert.ToString(stateDigit, 2);
					if (binaryStates.Length == 1) binaryStates = "00"+binaryStates;
					if (binaryStates.Length ==  2) binaryStates = "0"+binaryStates;
					if (binaryStates.Length ==  0) binaryStates = "000";
					Walls[i].states = binaryStates;
					Walls[i].availableStates = binaryStates;
					Walls[i].nIndex = i;
					Walls[i].nRotation = Walls[i].rotation;
					Walls[i].trigger = null;
					Walls[i].triggerdatastr = "";
					Walls[i].triggerObject = null;
					Walls[i].swap = swapMode;
					Walls[i].nSwapMode = swapMode;
					Walls[i].nSwapPhase = 1;
					// Reset on every wall, so it is false once this loop finishes with at least
					// one wall.
					bLevelIsCrashed = false;
					propType = itemCode.Substring(1,1);
					// Prop visibility follows the wall's current state, not the target state:
					// hidden at 0 or 1, shown through propShow at 2.
					if (propType != "0") {
						currentObject = Instantiate(oTheme.props[ propType ], new Vector3( Walls[i].x, 0.5f, -Walls[i].y), Quaternion.Euler(0,0,0));
						if (Walls[i].state == 0 || Walls[i].state == 1) currentObject.SetActive(false);
						Walls[i].prop = currentObject;
						Walls[i].propScale = oTheme.propScale[ propType ];
						Walls[i].sPropType = propType;
						currentObject.transform.parent = Walls[i].transform;
						currentObject.transform.localPosition = new Vector3(0, 0.5f, 0);
						currentObject.transform.localRotation = Quaternion.Euler(0,0,0);
						if (Walls[i].state == 2) Walls[i].propShow();
					}
					triggerCode = itemCode.Substring(4,1);
					triggerData = itemCode.Substring(5);
					switch (triggerCode) {
						case "b" :
							// Data "1" to "4" selects a spawn yaw of 0, 90, 180 or 270 degrees.
							switch (triggerData) {
								case "1": baseAngle = 0; break;
								case "2": baseAngle = 90; break;
								case "3": baseAngle = 180; break;
								case "4": baseAngle = 270; break;
							}
							currentObject = Instantiate(oBumper, new Vector3(Walls[i].x, 1, -Walls[i].y), Quaternion.Euler(0, baseAngle ,0));
							currentObject.transform.parent = Walls[i].transform;
							// Once parented, the bumper's local position and rotation depend on
							// the wall's nRotation and replace the spawn placement. Data outside
							// "1" to "4" leaves the spawn rotation in place.
							switch (Walls[i].nRotation) {
								case 1:
									currentObject.transform.localPosition = new Vector3(0, 0, -1);
									switch (triggerData) {
										case "1": currentObject.transform.localRotation = Quaternion.Euler(270, 0, 0); break;
										case "2": currentObject.transform.localRotation = Quaternion.Euler(0, 90, 270); break;
										case "3": currentObject.transform.localRotation = Quaternion.Euler(90, 180, 0); break;
										case "4": currentObject.transform.localRotation = Quaternion.Euler(0, 270, 90); break;
									}
									break;
								case 2:
									currentObject.transform.localPosition = new Vector3(1, 0, 0);
									switch (triggerData) {
										case "1": currentObject.transform.localRotation = Quaternion.Euler(270, 270, 0); break;
										case "2": currentObject.transform.localRotation = Quaternion.Euler(0, 0, 270); break;
										case "3": currentObject.transform.localRotation = Quaternion.Euler(90, 90, 0); break;
										case "4": currentObject.transform.localRotation = Quaternion.Euler(0, 180, 90); break;
									}
									break;
								case 3:
									currentObject.transform.localPosition = new Vector3(0, -1, 0);
									switch (triggerData) {
										case "1": currentObject.transform.localRotation = Quaternion.Euler(0, 0, 180); break;
										case "2": currentObject.transform.localRotation = Quaternion.Euler(0, 270, 180); break;
										case "3": currentObject.transform.localRotation = Quaternion.Euler(0, 180, 180); break;
										case "4": currentObject.transform.localRotation = Quaternion.Euler(0, 90, 180); break;
									}
									break;
								default:
									currentObject.transform.localPosition = new Vector3(-1, 0, 0);
									switch (triggerData) {
										case "1": currentObject.transform.localRotation = Quaternion.Euler(270, 180, 0); break;
										case "2": currentObject.transform.localRotation = Quaternion.Euler(0, 270, 270); break;
										case "3": currentObject.transform.localRotation = Quaternion.Euler(90, 90, 90); break;
										case "4": currentObject.transform.localRotation = Quaternion.Euler(0, 90, 90); break;
									}
									break;
							}
							Walls[i].trigger = triggerCode;
							Walls[i].triggerObject = currentObject;
							Walls[i].triggerdatastr = triggerData;
							currentObject.SetActive(true);
							break;
						case "s" :
							currentObject = Instantiate(oSwitch, new Vector3(Walls[i].x, 1, -Walls[i].y), Quaternion.Euler(0, baseAngle ,0));
							Walls[i].trigger = triggerCode;
							Walls[i].triggerObject = currentObject;
							Walls[i].triggerdataX = new Array();
							Walls[i].triggerdataY = new Array();
							currentObject.transform.parent = Walls[i].transform;
							switch (Walls[i].nRotation) {
								case 1:
									currentObject.transform.localPosition = new Vector3(0, 0, -1);
									currentObject.transform.localRotation = Quaternion.Euler(270, 0-0, 0);
									break;
								case 2:
									currentObject.transform.localPosition = new Vector3(1-0.05f, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 90);
									break;
								case 3:
									currentObject.transform.localPosition = new Vector3(0, -1, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-0, 180);
									break;
								default:
									currentObject.transform.localPosition = new Vector3(-1, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 270);
									break;
							}
							if (triggerData != "") {
								itemParts = triggerData.Split(',');
								// The body reads X and the loop's iterator reads Y, stores the
								// pair and advances. For example "0305,1002" gives X values 3 and
								// 10 and Y values 5 and 2. Each entry needs at least four digits.
								for (dataIndex = 0; dataIndex < itemParts.Length ; dataY = int.Parse(itemParts[dataIndex].Substring(2,2)), Walls[i].triggerdataX[dataIndex] = dataX, Walls[i].triggerdataY[dataIndex] = dataY, dataIndex++) {
									dataX = int.Parse(itemParts[dataIndex].Substring(0,2));
								}
							}
							currentObject.SetActive(true);
							break;
						// Creates no object: the first two characters are kept as a string and the
						// rest is the same comma list of coordinate pairs. For example "120305"
						// gives "12" and the pair (3,5).
						case "i" :
							Walls[i].trigger = triggerCode;
							Walls[i].triggerObject = null;
							Walls[i].triggerdataX = new Array();
							Walls[i].triggerdataY = new Array();
							if (triggerData != "") {
								Walls[i].triggerdatastr = triggerData.Substring(0,2);
								Debug.Log("triggerdatastr : " + Walls[i].triggerdatastr);
								Debug.Log("sLevelItemTriggerData A : " + triggerData);
								triggerData = triggerData.Substring(2);
								Debug.Log("sLevelItemTriggerData B : " + triggerData);
								itemParts = triggerData.Split(',');
								// Data of exactly two characters leaves nothing after the prefix,
								// so no pairs are parsed.
								if (triggerData != "") {
									for (dataIndex = 0 ; dataIndex < itemParts.Length ; dataY = int.Parse(itemParts[dataIndex].Substring(2,2)), Walls[i].triggerdataX[dataIndex] = dataX, Walls[i].triggerdataY[dataIndex] = dataY, dataIndex++) {
										dataX = int.Parse(itemParts[dataIndex].Substring(0,2));
									}
								}
							}
							break;
						// A teleporter holds one coordinate pair, for example "0708" gives (7,8).
						// Data shorter than four characters makes Substring throw.
						case "d" :
							currentObject = Instantiate(oTeleporter, new Vector3(Walls[i].x, 1, -Walls[i].y), Quaternion.Euler(0, baseAngle ,0));
							currentObject.transform.parent = Walls[i].transform;
							switch (Walls[i].nRotation) {
								case 1:
									currentObject.transform.localPosition = new Vector3(0, 0, -1);
									currentObject.transform.localRotation = Quaternion.Euler(270, 0-0, 0);
									break;
								case 2:
									currentObject.transform.localPosition = new Vector3(1, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 90);
									break;
								case 3:
									currentObject.transform.localPosition = new Vector3(0, -1, 0);
									currentObject.transform.localRotation = Quaternion.Euler(1, 0-0, 180);
									break;
								default:
									currentObject.transform.localPosition = new Vector3(-1, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 270);
									break;
							}
							Walls[i].trigger = triggerCode;
							Walls[i].triggerObject = currentObject;
							Walls[i].triggerdataX = new Array();
							Walls[i].triggerdataY = new Array();
							Walls[i].triggerdataX[0] = int.Parse(triggerData.Substring(0,2));
							Walls[i].triggerdataY[0] = int.Parse(triggerData.Substring(2,2));
							currentObject.SetActive(true);
							break;
						// Each exit is also registered in aLevelExits, which was cleared at the
						// start of the swap.
						case "e" :
							currentObject = Instantiate(oExit, new Vector3(Walls[i].x, 1, -Walls[i].y), Quaternion.Euler(0, baseAngle ,0));
							currentObject.transform.parent = Walls[i].transform;
							switch (Walls[i].nRotation) {
								case 1:
									currentObject.transform.localPosition = new Vector3(0, 0, -1);
									currentObject.transform.localRotation = Quaternion.Euler(270, 0-0, 0);
									break;
								case 2:
									currentObject.transform.localPosition = new Vector3(1, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 90);
									break;
								case 3:
									currentObject.transform.localPosition = new Vector3(0, -1, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-0, 180);
									break;
								default:
									currentObject.transform.localPosition = new Vector3(-1, 0, 0);
									currentObject.transform.localRotation = Quaternion.Euler(0, 0-180, 270);
									break;
							}
							Walls[i].trigger = triggerCode;
							Walls[i].triggerObject = currentObject;
							Walls[i].triggerdatastr = "";
							aLevelExits.Add(currentObject);
							currentObject.SetActive(true);
							break;
					}
					// Trigger objects are hidden when the wall's current state is 0 or 2, and stay
					// visible only at state 1.
					if (Walls[i].triggerObject != null) {
						if ( Walls[i].state == 0) Walls[i].triggerObject.SetActive(false);
						if ( Walls[i].state == 2) Walls[i].triggerObject.SetActive(false);
					}
					Walls[i].stateTarget = targetState;
				}
				if (sGUIMode == "game" || sGUIMode == "editor" ) AutoZoom();
				// Second pass: moves every wall whose state differs from its target and records
				// the resulting state as the wall's origin state.
				for (i = 0; i < Walls.Length ; i++) {
					if (Walls[i].state !=Walls[i].stateTarget || bLevelIsCrashed == true) {
						nCpt = nCpt+1;
						Walls[i].moveToState(Walls[i].stateTarget, animationName);
						// When animated, every ninth moved wall waits 0.02 seconds. For example,
						// 20 changed walls cause two pauses.
						if (animationName != "direct" && nCpt>=9) {
							nCpt =0;
							yield return new WaitForSeconds(0.02f);
						}
					} else if (Walls[i].stateTarget ==  1) {
						nCpt = nCpt+1;
						Walls[i].moveToState(Walls[i].stateTarget, animationName);
					}
					WallsOriginStates[i] = Walls[i].state;
				}
				if (nSwappingIndex != levelIndex) yield break;
				// Each ballsDef entry is "x,y". aBalls, aBallsOrigin and aDrones are indexed
				// alongside it, so they need at least nBallsCount entries.
				nBallsCount = oLevel.ballsDef.length;
				if (nBallsCount >0) {
					for (i = 0; i < nBallsCount; i++) {
						ballParts = oLevel.ballsDef[i].ToString().Split(',');
						ballX = int.Parse(ballParts[0]);
						ballY = int.Parse(ballParts[1]);
						// Each ball is made kinematic and its movement and action flags are
						// cleared before its drop.
						aBalls[i].GetComponent<Rigidbody>().isKinematic = true;
						aBalls[i].gridx = ballX;
						aBalls[i].gridy = ballY;
						aBallsOrigin[i] = new Vector2(ballX, ballY);
						aBalls[i].bMove = false;
						aBalls[i].sDirection = "";
						aBalls[i].nextAction = 0;
						aBalls[i].bCancelAction = false;
						aBalls[i].bIsDoingAnAction = false;
						aBalls[i].isOut = false;
						// The Y grid value is negated here, matching the -y used for wall
						// positions in world Z.
						if (aBalls[i].needDrop == true) aDrones[i].dropTheBall(ballX, 0 - ballY, levelIndex);
						// When animated, balls drop 0.2 seconds apart.
						if (animationName != "direct") yield return new WaitForSeconds(0.2f);
						// A newer swap ends this one, which leaves the cleanup below to it.
						if (nSwappingIndex != levelIndex) yield break;
					}
				}
				if (sGUIMode == "game" && AdIsActive == true) {
					Debug.Log("AD DISPLAY : SCREEN " + Screen.width + " / " + Screen.height);
					if (platformIsMobile != true) Debug.Log("AD " + GUIScreenWidth + "," + GUIScreenHeight + " >> " + Screen.width + "," + Screen.height);
				}
				// Reached only by an uninterrupted swap, which clears the moving flag and, in game
				// or editor mode, closes the modal panel and re-enables touch.
				bBallIsMoving = false;
				if (sGUIMode == "game" || sGUIMode == "editor" ) {
					GUIModalPanel.SetActive(false);
					bIsModal = false;
					bAllowTouch = true;
				}
				Debug.Log("levelSwap ################################### : bAllowTouch = " + bAllowTouch);
			}
		}
	}


	/// <summary>
	/// Coroutine that creates a player level. An empty template copies the level being edited
	/// through levelStringify. Otherwise it copies the balls and grid of the level whose id is
	/// template in stage 0. Index 0 holds balls and index 1 holds the grid.
	/// </summary>
	public IEnumerator levelAdd (string template, bool direct) {
		Debug.Log("levelAdd >> template : " + template + " , direct : " + direct);
		Debug.Log("levelAdd >> 0");
		Array levelValues = new Array();
		Debug.Log("levelAdd >> 0.1");
		SqliteCommand command = null;
		SqliteDataReader reader = null;
		Debug.Log("levelAdd >> 0.2");
		int rowsAffected = 0;
		string newLevelId = "";
		int levelCount;
		Debug.Log("levelAdd >> 1");
		if (template == "") {
			Debug.Log("levelAdd >> 1.1");
			levelValues = levelStringify();
		} else {
			Debug.Log("levelAdd >> 2");
			Debug.Log("levelAdd >> 3");
			command = SQLConnexionStages.CreateCommand();
			command.CommandText = "SELECT balls,grid FROM levels WHERE id = @id AND stage = 0;";
			command.Parameters.AddWithValue("@id", template);
			Debug.Log(command.CommandText);
			Debug.Log("levelAdd >> 4");
			reader = command.ExecuteReader();
			Debug.Log("levelAdd >> 5");
			// If no level matches the id, nothing is added and levelValues stays empty.
			if (reader.Read()) {
				levelValues.Add(reader.GetString(0));
				levelValues.Add(reader.GetString(1));
			}
			reader.Close();
		}
		Debug.Log("levelDef >> " + levelValues[1]);
		// The new row's levelid is a fresh GUID. The id column is passed as NULL.
		newLevelId = System.Guid.NewGuid().ToString();
		command = SQLConnexionStats.CreateCommand();
		command.CommandText = "INSERT INTO mylevels (id,par,submitted,name,balls,grid,levelid,accountid)  VALUES (NULL,0,\"\",\"no name\",@balls,@grid,@levelid,@accountid);";
		command.Parameters.AddWithValue("@balls", System.Convert.ToString(levelValues[0]));
		command.Parameters.AddWithValue("@grid", System.Convert.ToString(levelValues[1]));
		command.Parameters.AddWithValue("@levelid", newLevelId);
		command.Parameters.AddWithValue("@accountid", oGamer.id);
		rowsAffected = command.ExecuteNonQuery();
		// Success is judged only by the affected-row count of the INSERT.
		if (rowsAffected > 0) {
			GUIEditor.WasSaved();
			// The level count is read before the reload below, from the existing aLevels.
			levelCount = aLevels.Length;
			// Shows the drawing help arrow only when aLevels held exactly one level before the
			// reload.
			if (aLevels.Length == 1) GUIEditor.HelpArrowStartDrawing.SetActive(true);
			// The three-argument overload's return value is dropped, so no coroutine is started
			// from here.
			stageLoad("0", levelCount, true);
			// The win sound follows the reload after half a second, or at once when direct is
			// true.
			if (direct !=true) yield return new WaitForSeconds(0.5f);
			SoundWin.Play();
		} else{
			PopinMessageSmall.Display("OK", "", "", "There was a problem during level creation",3);
		}
	}


	/// <summary>
	/// Coroutine; all steps after the first yield happen only if it was started with
	/// StartCoroutine.
	/// </summary>
	public IEnumerator stageLoad (string stageId) {
		string videoPath;
		bool wasGamePlaying;
		float fadeTime;
		sSTAGEID = stageId;
		// The fade and pause sequence runs only above quality level 0, with a non-empty path from
		// stagePlayVideo, and outside the editor.
		if (GUIQualityLevel > 0) {
			videoPath = stagePlayVideo(sSTAGEID);
			if (videoPath != "" && Application.isEditor != true) {
				musicMenuStop(true);
				// Fade returns the fade duration, which is used as the wait.
				fadeTime = Fading.Fade(1);
				yield return new WaitForSeconds(fadeTime);
				// Records whether game music was playing so it can be resumed after the
				// three-second pause.
				wasGamePlaying = musicGame.isPlaying();
				if (musicMenu.isPlaying()) musicMenuStop(true);
				if (wasGamePlaying) musicGameStop(true);
				yield return new WaitForSeconds(3);
				if (wasGamePlaying) musicGamePlay();
				fadeTime = Fading.Fade(-1);
				yield return new WaitForSeconds(fadeTime);
				GUIModalPanel.SetActive(false);
				musicGamePlay();
			}
		}
		// Both run after any fade sequence above, and stageLoadAfter fires 0.7 seconds after that.
		Invoke("stageLoadAfter", 0.7f);
		StartCoroutine(GUISwapMode("game"));
	}
}
