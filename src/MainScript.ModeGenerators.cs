using Boo.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

using Mono.Data.Sqlite; 
using TMPro; //3d Text



public partial class MainScript: MonoBehaviour
{
	internal sealed partial class ModeWaitGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal sealed partial class ModeWaitEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			/// <summary>
			/// Leaves the current GUI mode before entering modeName. State 0 tears down the
			/// outgoing mode's UI. Only the cloud branch pauses, resuming in state 2 and then state
			/// 3 before it reaches the commit below. Every other branch breaks straight to that
			/// commit.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 0:
					{
						Debug.Log(RuntimeServices.op_Addition(
							RuntimeServices.op_Addition(
								RuntimeServices.op_Addition("GUISwapMode To :", this.modeName), " Current Mode is : "),
							this.owner.sGUIMode));
						// Asking for the mode that is already active ends the coroutine at once,
						// with no teardown and without starting GUIEnterNewMode.
						if (this.owner.sGUIMode == this.modeName)
							return false;

						// The outgoing mode is captured before sGUIMode is overwritten at the end,
						// so the branches below clean up the old mode, not the requested one.
						this.currentMode = this.owner.sGUIMode;
						if (this.currentMode == "home") //home
						{
							this.owner.UI.Home.circle.MoveOut();
							this.owner.UI.Home.characters.MoveOut();
							this.owner.GUIHomeMenu.MoveOut();
							this.owner.GUIHomeStages.MoveOut();
							((GUIAnim) this.owner.GUIHomeSettingsButton.GetComponent(typeof(GUIAnim))).MoveOut();
							((GUIAnim) this.owner.GUIHomeEditorButton.GetComponent(typeof(GUIAnim))).MoveOut();
						}
						else if (this.currentMode == "stages") //stages
						{
							this.owner.GUIHomeStages.MoveOut();
							this.owner.GUIHomeStages01.MoveOut();
							this.owner.GUIHomeStages02.MoveOut();
							this.owner.GUIHomeStages03.MoveOut();
							this.owner.GUIHomeStages04.MoveOut();
							this.owner.GUIHomeStagesCloud.MoveOut();
							this.owner.GUIBackHome.MoveOut();
						}
						else if (this.currentMode == "settings") //settings
						{
							// Leaving settings writes the chosen sfx volume, music volume and
							// locale to the accounts row whose localid matches the gamer id, using
							// bound parameters.
							this.command = this.owner.SQLConnexionStats.CreateCommand();
							this.command.CommandText =
								"UPDATE accounts SET sfx = @sfx,music = @music,locale = @locale WHERE localid = @localid;";
							this.command.Parameters.AddWithValue("@sfx", this.owner.oGamer.sfxVolume);
							this.command.Parameters.AddWithValue("@music", this.owner.oGamer.musicVolume);
							this.command.Parameters.AddWithValue("@locale", this.owner.oGamer.locale);
							this.command.Parameters.AddWithValue("@localid", this.owner.oGamer.id);
							this.command.ExecuteNonQuery();
							// The dictionary is reloaded with the possibly changed locale before
							// the two texts below are refreshed, so they pick up the new language;
							// reversing the order would leave them in the old one.
							this.owner.DICO_Init(this.owner.oGamer.locale);
							this.owner.UI.InspectorPanel.MainTitle.text =
								this.owner.DICO.GetString("stage");
							this.owner.UI.WinPanel.PerfectText.text =
								this.owner.DICO.GetString("perfect");
							this.owner.GUIBackHome.MoveOut();
							this.owner.UI.SettingsPanel.hide();
							this.owner.UI.Home.background.MoveOut();
						}
						else if (this.currentMode == "editor") //editor
						{
							if (this.owner.GUIInspectorPanel.isOpened == true)
								this.owner.GUIInspectorPanel.Slide();
							// The modal panel is deactivated and bIsModal cleared together, so the
							// flag keeps matching the panel.
							if (this.owner.bIsModal == true)
							{
								this.owner.GUIModalPanel.SetActive(false);
								this.owner.bIsModal = false;
							}
							{
								this.owner.UI.Home.logo.gameObject.SetActive(true);
								this.owner.UI.Home.logo.MoveIn();
							}
							this.owner.GUIEditor.Bar.Hide();
						}
						else if (this.currentMode == "story")
						{
							// zoomSpeed is changed only while FOV is above FOVMax; otherwise the
							// zoom is left as it is.
							if (this.owner.FOV > this.owner.FOVMax)
								this.owner.zoomSpeed = -100;
						}
						else if (this.currentMode == "cloud")
						{
							// Cloud is the only outgoing mode that waits: it hides the cloud
							// panel, calls Fade(1) and yields a one-second wait, resuming in state
							// 2.
							this.owner.GUICloudPanel.Hide();
							this.owner.Fading.Fade(1);
							return Yield(2, new WaitForSeconds(1));
						}
						else if (this.currentMode == "game")
						{
							{
								this.owner.UI.Home.logo.gameObject.SetActive(true);
								this.owner.UI.Home.logo.MoveIn();
							}
							this.owner.PanningIsAllowed = false;
							// Game sets zoomSpeed only while FOV is below FOVMax, the opposite
							// test from the story branch.
							if (this.owner.FOV < this.owner.FOVMax)
								this.owner.zoomSpeed = -3000;
							if (this.owner.GUIInspectorPanel.isOpened == true)
								this.owner.GUIInspectorPanel.Slide();
							if (this.owner.GUIWinPanel.IsOpened())
								this.owner.GUIWinPanel.Close();
							this.owner.GUIGamePanel.Hide();
						}
						else if (this.currentMode == "account")
						{
							if (this.owner.GUIInspectorPanel.isOpened == true)
								this.owner.GUIInspectorPanel.Slide();
						}
					}
					// Every non-cloud branch ends here and goes directly to the commit after the
					// switch.
					break;
					case 2:
					{
						// Runs one second into leaving cloud. It turns walls and weather back on,
						// hides the monolithe and sets the skybox to "normal", undoing the scene
						// changes made in EnterGuiModeEnumerator's state 2. It then calls Fade(-1)
						// and waits another second into state 3.
						this.owner.WallsContainer.SetActive(true);
						this.owner.GUIStoryPanel.monolithe.SetActive(false);
						this.owner.Weather.SetActive(true);
						this.owner.SkyBoxTo("normal");
						this.owner.Fading.Fade(-1);
						return Yield(3, new WaitForSeconds(1));
					}
					// State 3 has no work of its own and breaks to the commit.
					case 3:
					break;
					default:
						// State 1, which YieldDefault(1) records below, and any unknown state end
						// the coroutine, so MoveNext keeps returning false after completion.
						return false;
				}

				// sGUIMode is written before GUIEnterNewMode is started, so anything that
				// coroutine reads from sGUIMode already sees the new mode.
				this.owner.sGUIMode = this.modeName;
				this.owner.StartCoroutine(this.owner.GUIEnterNewMode());
				// Records finished state 1 before returning false, so any later MoveNext lands in
				// the default case.
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Holds only the owning MainScript; GetEnumerator builds a new enumerator each time, so every
	/// run starts in state 0 with fresh fields.
	/// </summary>
	[Serializable]
	internal sealed class EnterGuiModeGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal MainScript owner;

		public EnterGuiModeGenerator(MainScript self_) => this.owner = self_;

		public override IEnumerator<WaitForSeconds> GetEnumerator() => new EnterGuiModeEnumerator(this.owner);

		[Serializable]
		internal sealed class EnterGuiModeEnumerator
			: Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int tempIndex;

			internal string mode;

			internal MainScript owner;

			public EnterGuiModeEnumerator(MainScript self_) => this.owner = self_;

			/// <summary>
			/// Brings in the UI for whatever sGUIMode now holds. Most branches finish within one
			/// call, while cloud spans states 2 and 3 with a one-second wait before each.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 0:
					{
						this.tempIndex = default(int);
						// The mode comes from sGUIMode rather than a parameter, so whoever starts
						// this coroutine must set sGUIMode first.
						this.mode = this.owner.sGUIMode;
						if (this.mode == "home") //home
						{
							// Home swaps game music for menu music, then reactivates each home
							// element before calling MoveIn on it; the FB panel appears only when
							// isFBConnected is true.
							this.owner.musicGameStop(false);
							this.owner.musicMenuPlay();

							{
								this.owner.UI.Home.characters.gameObject.SetActive(true);
								this.owner.UI.Home.characters.MoveIn();
							}
							{
								this.owner.UI.Home.circle.gameObject.SetActive(true);
								this.owner.UI.Home.circle.MoveIn();
							}
							{
								this.owner.GUIHomeMenu.gameObject.SetActive(true);
								this.owner.GUIHomeMenu.MoveIn();
							}
							{
								this.owner.GUIHomeSettingsButton.gameObject.SetActive(true);
								this.owner.GUIHomeSettingsButton.MoveIn();
							}
							this.owner.GUIBlueberriePanel.Show();

							if (this.owner.oGamer.isFBConnected == true)
								this.owner.GUIFBPanel.Show();
						}
						else if (this.mode == "stages") //stages
						{
							Debug.Log("GO TO STAGES");
							{
								// Stages starts CameraModeTo("demo") with no angle and animation
								// on, while the home background moves out.
								this.owner.StartCoroutine(this.owner.CameraModeTo("demo", null, true));
							}
							this.owner.UI.Home.background.MoveOut();
							// WebAccountInit runs only when the gamer has an FBid; the FB panel
							// shows only when isFBConnected is true.
							if (this.owner.oGamer.FBid != string.Empty)
								this.owner.WebAccountInit();
							if (this.owner.oGamer.isFBConnected == true)
								this.owner.GUIFBPanel.Show();
							this.owner.UI.Home.background.MoveOut();
							this.owner.GUIBlueberriePanel.Show();
							{
								this.owner.GUIHomeStages.gameObject.SetActive(true);
								this.owner.GUIHomeStages.MoveIn();
							}
							{
								this.owner.GUIHomeStages01.gameObject.SetActive(true);
								this.owner.GUIHomeStages01.MoveIn();
							}
							{
								this.owner.GUIHomeStages02.gameObject.SetActive(true);
								this.owner.GUIHomeStages02.MoveIn();
							}
							{
								this.owner.GUIHomeStages03.gameObject.SetActive(true);
								this.owner.GUIHomeStages03.MoveIn();
							}
							{
								this.owner.GUIHomeStages04.gameObject.SetActive(true);
								this.owner.GUIHomeStages04.MoveIn();
							}
							{
								this.owner.GUIBackHome.gameObject.SetActive(true);
								this.owner.GUIBackHome.MoveIn();
							}
						}
						else if (this.mode == "settings") //settings
						{
							// Settings hides both side panels, brings in the background and back
							// button, then shows the settings panel, whose values are saved to the
							// accounts table when settings is left.
							this.owner.GUIFBPanel.Hide();
							this.owner.GUIBlueberriePanel.Hide();

							{
								this.owner.UI.Home.background.gameObject.SetActive(true);
								this.owner.UI.Home.background.MoveIn();
							}
							{
								this.owner.GUIBackHome.gameObject.SetActive(true);
								this.owner.GUIBackHome.MoveIn();
							}
							this.owner.UI.SettingsPanel.show();
						}
						else if (this.mode == "game")
						{
							this.owner.GUIFBPanel.Hide();
							this.owner.GUIBlueberriePanel.Show();
							this.owner.UI.Home.logo.MoveOut();
							// The inspector is switched to "game" before the camera moves to
							// "above" at angle 90 on mobile and 45 elsewhere.
							this.owner.GUIInspectorPanel.SetMode("game");
							if (this.owner.platformIsMobile == true)
								this.owner.StartCoroutine(
									this.owner.CameraModeTo("above", 90, true));
							else
								this.owner.StartCoroutine(
									this.owner.CameraModeTo("above", 45, true));
							this.owner.musicGamePlay();
						}
						else if (this.mode == "story") //story
						{
							this.owner.GUIStoryPanel.Init();
							this.owner.GUIBlueberriePanel.Hide();
						}
						else if (this.mode == "cloud")
						{
							// Entering cloud moves the logo out, calls Fade(1), waits one second
							// and continues in state 2.
							this.owner.UI.Home.logo.MoveOut();
							this.owner.Fading.Fade(1);
							return Yield(2, new WaitForSeconds(1));
						}
						else if (this.mode == "editor")
						{
							this.owner.GUIFBPanel.Hide();
							this.owner.GUIBlueberriePanel.Hide();

							this.owner.UI.Home.logo.MoveOut();
							this.owner.GUIInspectorPanel.SetMode("editor");

							// Editor stops menu music, sends the camera to "above" at angle 45,
							// shows the editor bar and calls stageLoad("0", -1, false).
							this.owner.musicMenuStop(true);
							this.owner.StartCoroutine(this.owner.CameraModeTo("above", 45,
								true));

							this.owner.GUIEditor.Bar.Show();
							this.owner.stageLoad("0", -1, false);
						}
						else if (this.mode == "account")
						{
							// Account only closes an open inspector panel; nothing is brought in.
							if (this.owner.GUIInspectorPanel.isOpened == true)
								this.owner.GUIInspectorPanel.Slide();
						}
					}
					break;
					case 2:
					{
						// After the first wait this switches to the space skybox, turns walls and
						// weather off, turns the monolithe on, sets the inspector to "game" and
						// sends the camera to "cloud". It then calls Fade(-1) and waits a second
						// into state 3.
						this.owner.SkyBoxTo("space");
						this.owner.WallsContainer.SetActive(false);

						this.owner.GUIStoryPanel.monolithe.SetActive(true);
						this.owner.Weather.SetActive(false);
						this.owner.GUIFBPanel.Hide();
						this.owner.GUIBlueberriePanel.Show();

						this.owner.GUIInspectorPanel.SetMode("game");
						this.owner.StartCoroutine(this.owner.CameraModeTo("cloud", null,
							true));
						this.owner.Fading.Fade(-1);
						return Yield(3, new WaitForSeconds(1));
					}
					case 3:
					{
						// The cloud panel appears only after both waits, about two seconds after
						// entry began.
						this.owner.GUICloudPanel.Show();
					}
					break;
					default:
						return false;
				}

				// Marks the run finished; the next MoveNext reaches the default case.
				YieldDefault(1);
				return false;
			}
		}
	}


	[Serializable]
	internal sealed class FovZoomToGameGenerator : Boo.Lang.GenericGenerator<object>
	{
		internal MainScript owner;

		public FovZoomToGameGenerator(MainScript self_) => this.owner = self_;

		public override IEnumerator<object> GetEnumerator() => new FovZoomToGameEnumerator(this.owner);

		[Serializable]
		internal sealed class FovZoomToGameEnumerator
			: Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal int fov;

			internal MainScript owner;

			public FovZoomToGameEnumerator(MainScript self_) => this.owner = self_;

			/// <summary>
			/// Lowers the main camera's field of view from 70 once per frame until it is no longer
			/// above FOVMax, then schedules stageLoadAfter and swaps to game mode.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 0:
					{
						// The start value is fixed at 70 whatever the camera's current fieldOfView
						// is.
						this.fov = 70;
					}
					break;
					case 2:
					break;
					default:
						return false;
				}

				if (this.fov > this.owner.FOVMax)
				{
					// The int cast truncates, so with deltaTime 0.016 the result is (int)(70 -
					// 0.016) = 69, one degree per frame while deltaTime is below 1. If FOVMax were
					// 60, the loop would take 10 frames.
					this.fov = (int) (this.fov - Time.deltaTime);
					Camera.main.fieldOfView = this.fov;
					// Yields null to wait one frame and re-enters in state 2, which falls straight
					// back to the check above.
					return YieldDefault(2);
				}

				// stageLoadAfter runs 0.7 seconds later through Invoke, while the swap to game
				// mode starts immediately.
				this.owner.Invoke("stageLoadAfter", 0.7f);
				this.owner.StartCoroutine(this.owner.GUISwapMode("game"));

				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Stores forceStory so that each enumerator built by GetEnumerator receives it.
	/// </summary>
	[Serializable]
	internal sealed class StartFirstStageGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal bool forceStory;

		internal MainScript owner;

		public StartFirstStageGenerator(bool forceStory, MainScript self_)
		{
			this.forceStory = forceStory;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator() =>
			new StartFirstStageEnumerator(this.forceStory, this.owner);

		[Serializable]
		internal sealed class StartFirstStageEnumerator
			: Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal SqliteCommand command;

			internal SqliteDataReader reader;

			internal bool needsTutorial;

			internal string unusedText;

			internal float unusedFloat;

			internal int wallTextureIndex;

			internal GameObject wallCube;

			internal int wallIndex;

			internal int levelCount;

			internal float fadeDuration;

			internal bool forceStory;

			internal MainScript owner;

			public StartFirstStageEnumerator(bool forceStory, MainScript self_)
			{
				this.forceStory = forceStory;
				this.owner = self_;
			}

			/// <summary>
			/// Clears the home screen, then decides from the account's stage-1 records whether an
			/// intro is needed. The intro path fades, waits two seconds and prepares stage 1 in
			/// state 2; the other path swaps to "stages".
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
					case 0:
					{
						// All working fields are reset at the start of each run, because they live
						// on the enumerator between calls.
						this.command = null;
						this.reader = null;
						this.needsTutorial = false;
						this.unusedText = string.Empty;
						this.unusedFloat = 0;
						this.wallTextureIndex = default(int);
						this.wallCube = null;
						this.wallIndex = default(int);
						this.levelCount = default(int);
						this.fadeDuration = default(float);
						this.owner.UI.Home.background.MoveOut();
						{
							this.owner.UI.Home.circle.MoveOut();
						}
						{
							this.owner.UI.Home.characters.MoveOut();
						}
						this.owner.GUIHomeMenu.MoveOut();
						this.owner.GUIHomeSettingsButton.MoveOut();
						((GUIAnim) this.owner.GUIHomeEditorButton.GetComponent(typeof(GUIAnim))).MoveOut();
						if (!this.forceStory)
						{
							// Counts mystatlevels rows for stage "1" and this account. Either no
							// result row or a count of 0 sets needsTutorial; forceStory skips the
							// query and sets it directly.
							this.command = this.owner.SQLConnexionStats.CreateCommand();
							this.command.CommandText =
								"SELECT count(levelid) FROM mystatlevels WHERE stage = \"1\" AND accountid = @accountid;";
							this.command.Parameters.AddWithValue("@accountid", this.owner.oGamer.id);
							this.reader = this.command.ExecuteReader();
							if (!this.reader.Read())
								this.needsTutorial = true;
							else
							{
								this.levelCount = this.reader.GetInt32(0);
								if (this.levelCount == 0)
									this.needsTutorial = true;
							}

							// The reader is closed on both outcomes of Read, before any yield.
							this.reader.Close();
						}
						else
							this.needsTutorial = true;

						this.needsTutorial = false;

						if (this.needsTutorial == true)
						{
							//Do intro
							this.owner.UI.Home.logo.MoveOut();
							Debug.Log("FADE TO BLACK !!!!!!");
							// The value returned by Fade is kept in fadeDuration, but the wait
							// itself is a fixed two seconds.
							this.fadeDuration = this.owner.Fading.Fade(1);
							return Yield(2, new WaitForSeconds(2f));
						}
						else
						{
							//BACK HOME
							this.owner.StartCoroutine(this.owner.GUISwapMode("stages"));
						}
					}
					// The swap to "stages" runs as its own coroutine; this one finishes here
					// without waiting for it.
					break;
					case 2:
					{
						this.owner.musicMenuStop(true);
						// State 2 sets stage id "1" and hides the drones at indexes 0 to 3, so
						// aDrones needs at least four entries.
						this.owner.sSTAGEID = "1"; //1st story level

						this.owner.GUIFBPanel.gameObject.SetActive(false);
						this.owner.Weather.SetActive(false);

						this.owner.aDrones[0].hide(null);
						this.owner.aDrones[1].hide(null);
						this.owner.aDrones[2].hide(null);
						this.owner.aDrones[3].hide(null);

						this.owner.UI.Home.background.MoveOut();
						this.owner.UI.Home.characters.MoveOut();
						this.owner.UI.Home.logo.MoveOut();
						// The garden theme is loaded only when it is not already active, so walls
						// are re-textured only on a real theme change.
						if (this.owner.oTheme.codeName != "garden")
						{
							this.owner.oTheme.load("garden");
							for (this.wallIndex = 0; this.wallIndex < this.owner.Walls.Length; this.wallIndex++)
							{
								// Integer Random.Range excludes its max, so the texture index is 0
								// to 3, and oTheme.textures needs at least four entries. The later
								// draw of 2 or 3 becomes the wall's rotation.
								this.wallTextureIndex = UnityEngine.Random.Range(0, 4);
								// Each wall needs a child named "Cube"; Find returns null
								// otherwise, and reading .gameObject throws.
								this.wallCube =
									this.owner.Walls[
											this.wallIndex].gameObject.transform.Find("Cube")
										.gameObject;
								this.wallCube.GetComponent<Renderer>().material.mainTexture =
									this.owner.oTheme.textures[this.wallTextureIndex];
								// The chosen texture is stored on the wall as well as on its
								// renderer's material.
								this.owner.Walls[this.wallIndex].texture = this.owner.oTheme.textures[this.wallTextureIndex];
								this.wallTextureIndex = UnityEngine.Random.Range(2, 4);
								this.owner.Walls[this.wallIndex].rotation = this.wallTextureIndex;
							}
						}
					}
					break;
					default:
						return false;
				}

				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class CameraModeGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal string sMode;

		internal object nAngle;

		internal bool bAnimate;

		internal MainScript owner;

		public CameraModeGenerator(string sMode, object nAngle, bool bAnimate, MainScript self_)
		{
			this.sMode = sMode;
			this.nAngle = nAngle;
			this.bAnimate = bAnimate;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator() => new CameraModeEnumerator
			(this.sMode, this.nAngle, this.bAnimate, this.owner);

		[Serializable]
		internal sealed class CameraModeEnumerator
			: Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int demoIndex;

			internal int moveTime;

			internal Vector3 cameraPosition;

			internal Vector3 cameraRotation;

			internal string currentMode;

			internal object aboveAngle;

			internal object editAngle;

			internal string requestedMode;

			internal object requestedAngle;

			internal bool animate;

			internal MainScript owner;

			public CameraModeEnumerator(string sMode, object nAngle, bool bAnimate, MainScript self_)
			{
				this.requestedMode = sMode;
				this.requestedAngle = nAngle;
				this.animate = bAnimate;
				this.owner = self_;
			}

			/// <summary>
			/// Moves the owner's own transform with iTween for the requested mode and sets touch,
			/// panning, FOV target and speed modifier. Only demo can wait, ten seconds, before
			/// starting the level swap in state 2.
			/// </summary>
			public override bool MoveNext()
			{
				float defaultTime = 1.5f;
				switch (_state)
				{
					case 0:
					{
						this.demoIndex = default(int);
						// Truncating 1.5 gives 1, so moveTime is 1 second unless a branch sets it
						// to 0.
						this.moveTime = (int) defaultTime;

						this.cameraPosition = new Vector3(default(float), default(float), default(float));
						this.cameraRotation = new Vector3(default(float), default(float), default(float));
						this.currentMode = this.requestedMode;
						if (this.currentMode == "demo")
						{
							this.owner.bAllowTouch = false;
							this.owner.PanningIsAllowed = false;
							// Each demo start increments nDemoModeIndex, and this run passes the
							// new value to CameraModeDemoFollowPath and CameraModeDemoLevelSwap as
							// its index.
							this.owner.nDemoModeIndex = this.owner.nDemoModeIndex + 1;
							this.demoIndex = this.owner.nDemoModeIndex;
							this.owner.FOVTarget = 35;

							iTween.MoveTo(this.owner.transform.gameObject, new Hash()
							{
								{"name", "moveanimation"},
								{"position", new Vector3(0.5f, 31, 8.5f)},
								{"easetype", "easeOutSine"},
								{"looktime", 1},
								{"speed", 5},
								{"looktarget", new Vector3(14, -1, -8)},
								{"onComplete", "CameraModeDemoFollowPath"},
								{"onCompleteParams", this.demoIndex},
							});

							// With no stage id the level swap starts at once; otherwise it starts
							// after a 10-second wait.
							if (this.owner.oStage.id == string.Empty)
								this.owner.StartCoroutine(this.owner.CameraModeDemoLevelSwap(this.demoIndex));
							else
								return Yield(2, new WaitForSeconds(10f));
						}
						else if (this.currentMode == "story") //STORY
						{
							// Story snaps instantly (time 0) to a fixed position and rotation,
							// then calls Play on the story panel with its invoke index.
							this.owner.FOVTarget = 60;
							this.owner.bAllowTouch = false;
							this.demoIndex = this.owner.GUIStoryPanel.GetInvokeIndex();
							this.cameraPosition = new Vector3(-487, -15, -10);
							this.cameraRotation = new Vector3(2, 272, 3);
							iTween.RotateTo(this.owner.transform.gameObject, new Hash()
							{
								{"easetype", "easeInOutSine"},
								{"rotation", this.cameraRotation},
								{"time", 0},
							});
							iTween.MoveTo(this.owner.transform.gameObject, new Hash()
							{
								{"position", this.cameraPosition},
								{"easetype", "easeOutSine"},
								{"looktime", 0},
								{"looktarget", new Vector3(14, -1, -8)},
								{"time", 0},
								{"oncompletetarget", this.owner.GUIStoryPanel.gameObject},
								{"oncomplete", "Play"},
								{"oncompleteparams", this.demoIndex}
							});
						}
						else if (this.currentMode == "cloud")
						{
							// Cloud moves to a fixed view over 1 second and enables touch.
							this.owner.FOVTarget = 70;
							this.owner.bAllowTouch = true;
							this.cameraPosition = new Vector3(-156, 73, -93);
							this.cameraRotation = new Vector3(32, 38, 0);
							iTween.RotateTo(this.owner.transform.gameObject, new Hash()
							{
								{"easetype", "easeInOutSine"},
								{"rotation", this.cameraRotation},
								{"time", 1},
							});
							iTween.MoveTo(this.owner.transform.gameObject, new Hash()
							{
								{"position", this.cameraPosition},
								{"easetype", "easeOutSine"},
								{"looktime", 1},
								{"looktarget", new Vector3(14, -1, -8)},
								{"time", 1},
								{"oncompletetarget", this.owner.GUIStoryPanel.gameObject},
							});
						}
						else if (this.currentMode == "below")
						{
							// Below keeps the current x and z, drops y to -8, and takes 0 or 1
							// second depending on animate.
							if (this.animate == false)
								this.moveTime = 0;
							else
								this.moveTime = 1;
							this.owner.bAllowTouch = true;
							this.owner.PanningIsAllowed = false;

							iTween.MoveTo(this.owner.transform.gameObject, new Hash()
							{
								{
									"position",
									new Vector3(this.owner.transform.position.x, -8,
										this.owner.transform.position.z)
								},
								{"easetype", "easeOutSine"},
								{"looktime", 0.5f},
								{"time", this.moveTime},
								{"looktarget", new Vector3(14, -1, -8)},
								{"onComplete", "CameraSwapAngle_Callback"},
							});
						}
						else if (this.currentMode == "above")
						{
							// A null angle reuses the last nCameraModeAngle. Any non-null angle
							// must be a boxed int, since UnboxInt32 converts it and stores it as
							// the new last angle.
							if (RuntimeServices.EqualityOperator(this.requestedAngle, null))
								this.requestedAngle = this.owner.nCameraModeAngle;
							iTween.Stop(this.owner.gameObject); //Disable auto zoom/rotate

							this.owner.nCameraModeAngle = RuntimeServices.UnboxInt32(this.requestedAngle);
							if (this.animate == false)
								this.moveTime = 0;
							this.owner.bAllowTouch = true;
							this.owner.PanningIsAllowed = false;
							this.aboveAngle = this.requestedAngle;
							// Only 45 and 90 have presets; for example, 90 gives position (12, 31,
							// -9), rotation (90, 0, 0) and speed modifier 0.45. Any other angle
							// leaves both vectors at the zero values set in state 0.
							if (RuntimeServices.EqualityOperator(this.aboveAngle, 45))
							{
								this.cameraPosition = new Vector3(-8, 23, -27);
								this.cameraRotation = new Vector3(45, 45, 0);
								this.owner.fCameraMoveSpeedModifier = 0.5f;
							}
							else if (RuntimeServices.EqualityOperator(this.aboveAngle, 90))
							{
								this.cameraPosition = new Vector3(12, 31, -9);
								this.cameraRotation = new Vector3(90, 0, 0);
								this.owner.fCameraMoveSpeedModifier = 0.45f;
							}

							// Outside the editor AutoZoom runs instead of the preset MoveTo, but
							// the rotation tween runs either way and fires
							// CameraSwapAngle_Callback.
							if (!this.owner.GUIEditor.IsActive())
								this.owner.AutoZoom();
							else
							{
								iTween.MoveTo(this.owner.transform.gameObject, new Hash()
								{
									{"position", this.cameraPosition},
									{"easetype", "easeOutSine"},
									{"time", this.moveTime},
								});
							}

							iTween.RotateTo(this.owner.transform.gameObject, new Hash()
							{
								{"easetype", "easeOutCubic"},
								{"rotation", this.cameraRotation},
								{"looktime", this.moveTime},
								{"time", this.moveTime},
								{"onComplete", "CameraSwapAngle_Callback"},
							});
						}
						else if (this.currentMode == "edit")
						{
							// Edit defaults to 90 when no angle is given, unlike "above", which
							// reuses the last one. It always runs both preset tweens, resets
							// FOVTarget to FOVDefault and leaves PanningIsAllowed unchanged.
							if (RuntimeServices.EqualityOperator(this.requestedAngle, null))
								this.requestedAngle = 90;
							iTween.Stop(this.owner.gameObject); //Disable auto zoom/rotate

							this.owner.nCameraModeAngle = RuntimeServices.UnboxInt32(this.requestedAngle);
							if (this.animate == false)
								this.moveTime = 0;
							this.owner.bAllowTouch = true;
							this.editAngle = this.requestedAngle;
							if (RuntimeServices.EqualityOperator(this.editAngle, 45))
							{
								this.cameraPosition = new Vector3(-8, 23, -27);
								this.cameraRotation = new Vector3(45, 45, 0);
								this.owner.fCameraMoveSpeedModifier = 0.5f;
							}
							else if (RuntimeServices.EqualityOperator(this.editAngle, 90))
							{
								this.cameraPosition = new Vector3(12, 31, -9);
								this.cameraRotation = new Vector3(90, 0, 0);
								this.owner.fCameraMoveSpeedModifier = 0.45f;
							}

							iTween.MoveTo(this.owner.transform.gameObject, new Hash()
							{
								{"position", this.cameraPosition},
								{"easetype", "easeOutSine"},
								{"time", this.moveTime},
							});
							iTween.RotateTo(this.owner.transform.gameObject, new Hash()
							{
								{"easetype", "easeOutCubic"},
								{"rotation", this.cameraRotation},
								{"looktime", this.moveTime},
								{"time", this.moveTime},
							});
							this.owner.FOVTarget = this.owner.FOVDefault;
						}
					}
					break;
					case 2:
					{
						// Reached only from the demo branch after the ten-second wait, using the
						// demoIndex stored in state 0.
						this.owner.StartCoroutine(this.owner.CameraModeDemoLevelSwap(this.demoIndex));
					}
					break;
					default:
						return false;
				}

				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class DemoLevelSwapGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		/// <summary>
		/// Passed from the constructor into every enumerator that GetEnumerator builds.
		/// </summary>
		internal int invokeIndex;

		internal MainScript owner;

		public DemoLevelSwapGenerator(int nInvokeIndex, MainScript self_)
		{
			this.invokeIndex = nInvokeIndex;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator() => new DemoLevelSwapEnumerator
			(this.invokeIndex, this.owner);

		[Serializable]
		internal sealed partial class DemoLevelSwapEnumerator
			: Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal SqliteCommand Command;

			internal SqliteDataReader Reader;

			internal string StageName;

			internal int LevelIndex;

			internal int InvokeIndex;

			internal MainScript Script;
		}
	}
}
