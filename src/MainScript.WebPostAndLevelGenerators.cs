/*
 * Sends queued web posts one at a time and hands each decoded reply, or the request JSON tagged
 * with an error, to a named callback through SendMessage. It also posts new-account data, reloads
 * a stage's theme and walls, and swaps levels once the drones have launched their balls. Each
 * nested enumerator is a state machine over _state: 0 runs the first step, 2 or 3 resume after a
 * yield, and any other value ends the routine. The routines share state through fields of the
 * owning MainScript, such as WebPosts, nSwappingIndex and nBallsToPickUp, rather than through
 * their own fields.
 */
using UnityEngine;
using System.Collections;
using Boomlagoon.JSON;
using UnityScript.Lang;
using System.Collections.Generic;
using System;
using System.Text;

public partial class MainScript : MonoBehaviour
{
	internal sealed partial class StateRoutine : Boo.Lang.GenericGenerator<Coroutine>
	{
		/// <summary>
		/// Handles one submission of WebPosts[0]. State 0 builds the signed request and starts it,
		/// and state 2 resumes when the WaitForWWW coroutine ends and sends the outcome to the
		/// post's callback.
		/// </summary>
		[System.Serializable]
		internal sealed class StateRoutineEnumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal WebPost currentPost;
			internal string postUrl;
			internal JSONObject postJson;
			internal string callbackName;
			/// <summary>
			/// Receives every SendMessage call in this routine and is looked up in state 0 from the
			/// owner's GameObject, while owner is used for field reads and writes.
			/// </summary>
			internal MainScript ownerComponent;
			internal string signedUrl;
			internal string md5Hash;
			internal Dictionary<string, string> requestHeaders;
			internal string encodedBody;
			internal string requestUrl;
			internal string responseText;
			internal int slashIndex;
			internal WWWForm requestForm;
			internal WWW webRequest;
			internal MainScript owner;

			public StateRoutineEnumerator(MainScript self_)
			{
				this.owner = self_;
			}

			public override bool MoveNext()
			{
				if (this._state == 0)
				{
					this.ownerComponent = (MainScript)this.owner.GetComponent("MainScript");
					this.requestHeaders = new Dictionary<string, string>();
					try
					{
						this.owner.WebPostIsBeingSubmitted = true;
						// Only the head of WebPosts is processed, and the paths below remove it,
						// so the list is consumed in first-in, first-out order.
						this.currentPost = this.owner.WebPosts[0];
						this.postUrl = this.currentPost.url;
						this.postJson = this.currentPost.jsonObject;
						this.callbackName = this.currentPost.callback;
						Debug.Log("********** WebPostSubmit URL : " + this.postUrl);
						Debug.Log("********** WebPostSubmit Posting : " + this.postJson.ToString());
						this.slashIndex = this.postUrl.IndexOf("/", 9);
						this.signedUrl = this.postUrl.Substring(this.slashIndex);
						// Each value is appended except the one under "log", in the JSONObject's
						// enumeration order. For {"id":"5","log":"x","n":"7"} the string becomes
						// "/save.php_5_7", so key order changes the hash.
						foreach (KeyValuePair<string, JSONValue> entry in this.postJson)
						{
							if (entry.Key != "log")
							{
								this.signedUrl = this.signedUrl + ("_" + this.postJson.GetString(entry.Key));
							}
						}
						this.signedUrl = this.signedUrl + "_HASH_SALT_PLACEHOLDER";
						Debug.Log("WebPost FINAL URL: " + this.postUrl);
						// The fixed suffix is part of the hashed text, and the MD5 of the whole
						// string is escaped and sent as the hash query parameter.
						this.md5Hash = MainScript.Md5(this.signedUrl);
						this.requestUrl = this.postUrl + "?hash=" + WWW.EscapeURL(this.md5Hash);
						this.encodedBody = this.postJson.ToString();
						// The whole JSON body is sent as ASCII bytes encoded in base64, in the
						// single form field "a".
						this.encodedBody = Convert.ToBase64String(Encoding.ASCII.GetBytes(this.encodedBody));
						this.requestForm = new WWWForm();
						this.requestForm.AddField("a", this.encodedBody);
						// The header carries owner.WebSecretKey, base64-encoded, in Basic form.
						this.requestHeaders["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(this.owner.WebSecretKey));
						this.webRequest = new WWW(this.requestUrl, this.requestForm.data, this.requestHeaders);
					}
					catch (Exception exception)
					{
						this.owner.WebPosts.RemoveAt(0);
						if (this.owner.WebPosts.Count > 0)
						{
							this.ownerComponent.SendMessage("WebPostSubmit");
						}
						Debug.Log("********** Error AAA : " + exception.ToString());
						// The modal panel is hidden only when owner.bIsModal is false.
						if (!this.owner.bIsModal)
						{
							this.owner.GUIModalPanel.SetActive(false);
						}
						return false;
					}
					// Resumes at state 2 when the coroutine from WaitForWWW, given this request
					// and 15f, finishes.
					return this.Yield(2, this.owner.StartCoroutine(this.owner.WaitForWWW(this.webRequest, 15f)));
				}
				if (this._state == 2)
				{
					try
					{
						Debug.Log("********** WebPost CallBack: " + this.postUrl);
						// A null error is treated as success, and the reply text must itself be
						// base64.
						if (this.webRequest.error == null)
						{
							Debug.Log("********** WebPost CallBack: A");
							Debug.Log("********** WebPost CallBack isDone: " + this.webRequest.isDone);
							Debug.Log("********** WebPost CallBack: " + this.postUrl + " : " + this.webRequest.text);
							Debug.Log("********** WebPost CallBack: B");
							this.responseText = Encoding.UTF8.GetString(Convert.FromBase64String(this.webRequest.text));
							// An empty JSON array reply is replaced by an empty object, so
							// callbacks always get object text here.
							if (this.responseText == "[]")
							{
								this.responseText = "{}";
							}
							Debug.Log("********** WebPost CallBack: C");
							Debug.Log("********** WebPost CallBack Decode : " + this.postUrl + " : " + this.responseText);
							// The head post is removed and the next submission triggered before
							// the callback is sent.
							this.owner.WebPosts.RemoveAt(0);
							Debug.Log("********** WebPostSubmit : Remove (Count " + this.owner.WebPosts.Count + ")");
							if (this.owner.WebPosts.Count > 0)
							{
								this.ownerComponent.SendMessage("WebPostSubmit");
							}
							this.ownerComponent.SendMessage(this.callbackName, this.responseText);
						}
						else
						{
							this.owner.WebPosts.RemoveAt(0);
							Debug.Log("********** WebPostSubmit : Remove (Count " + this.owner.WebPosts.Count + ")");
							if (this.owner.WebPosts.Count > 0)
							{
								this.ownerComponent.SendMessage("WebPostSubmit");
							}
							Debug.Log("********** WebPost CallBack Error: " + this.webRequest.error);
							// On a request error, the callback gets the original request JSON with
							// an "e" member holding the error text instead of a reply.
							this.postJson.Add("e", this.webRequest.error);
							this.ownerComponent.SendMessage(this.callbackName, this.postJson.ToString());
						}
					}
					catch (Exception exception)
					{
						this.owner.WebPosts.RemoveAt(0);
						if (this.owner.WebPosts.Count > 0)
						{
							this.ownerComponent.SendMessage("WebPostSubmit");
						}
						Debug.Log("********** Error BBB : " + exception.ToString());
						this.postJson.Add("e", exception.Message);
						this.ownerComponent.SendMessage(this.callbackName, this.postJson.ToString());
						if (!this.owner.bIsModal)
						{
							this.owner.GUIModalPanel.SetActive(false);
						}
						return false;
					}
					this.YieldDefault(1);
				}
				return false;
			}
		}
	}

	/// <summary>
	/// Posts data to /account/new.php on backendDomainCloud and stores the reply text, or an error
	/// message, in owner.fileText.
	/// </summary>
	[System.Serializable]
	internal sealed class AccountCreateGenerator : Boo.Lang.GenericGenerator<WWW>
	{
		internal MainScript owner;

		public AccountCreateGenerator(MainScript self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new AccountCreateEnumerator(this.owner);
		}

		[System.Serializable]
		internal sealed class AccountCreateEnumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal string requestUrl;
			internal UnityScript.Lang.Array levelData;
			internal string sessionKey;
			internal float randomValue;
			internal WWWForm requestForm;
			internal WWW webRequest;
			internal MainScript owner;

			public AccountCreateEnumerator(MainScript self_)
			{
				this.owner = self_;
			}

			public override bool MoveNext()
			{
				if (this._state == 0)
				{
					this.requestUrl = "http://" + this.owner.backendDomainCloud + "/account/new.php";
					this.sessionKey = string.Empty;
					this.randomValue = UnityEngine.Random.value;
					// The random value added as the r parameter makes each request URL differ.
					this.requestUrl = this.requestUrl + ("?r=" + this.randomValue);
					Debug.Log(this.requestUrl);
					// levelStringify's first two elements are sent as fields b and i, with an
					// empty g field.
					this.levelData = this.owner.levelStringify();
					this.requestForm = new WWWForm();
					this.requestForm.AddField("g", this.sessionKey);
					this.requestForm.AddField("b", this.levelData[0].ToString());
					this.requestForm.AddField("i", this.levelData[1].ToString());
					this.webRequest = new WWW(this.requestUrl, this.requestForm);
					return this.Yield(2, this.webRequest);
				}
				if (this._state == 2)
				{
					// On error, fileText gets the error prefixed with "Error downloading: ";
					// otherwise it gets the raw reply.
					if (!string.IsNullOrEmpty(this.webRequest.error))
					{
						this.owner.fileText = "Error downloading: " + this.webRequest.error;
					}
					else
					{
						this.owner.fileText = this.webRequest.text;
						Debug.Log(this.webRequest.text);
						this.YieldDefault(1);
					}
				}
				return false;
			}
		}
	}

	/// <summary>
	/// Prepares a stage for display by reloading its theme, resetting walls, filling the level
	/// inspector and picking the next level.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelLoadGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal MainScript owner;

		public LevelLoadGenerator(MainScript self_)
		{
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new LevelLoadEnumerator(this.owner);
		}

		[System.Serializable]
		internal sealed class LevelLoadEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int index;
			internal string stageIdValue;
			internal int rotationValue;
			internal GameObject wallCube;
			internal MainScript owner;

			public LevelLoadEnumerator(MainScript self_)
			{
				this.owner = self_;
			}

			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 0:
						Debug.Log("STAGE DISPLAY LEVEL TO BE LOADED :" + this.owner.oStage.levelIndexNext);
						// An empty codeName means no theme is loaded yet, so garden is loaded
						// first.
						if (this.owner.oTheme.codeName == string.Empty)
						{
							this.owner.oTheme.load("garden");
						}
						// Stage ids "1" to "4" map to garden, desert, snow and dungeon, and every
						// other id, including cloud stages, gets garden.
						this.stageIdValue = this.owner.oStage.id;
						if (this.stageIdValue == "1")
						{
							this.owner.oStage.theme = "garden";
						}
						else if (this.stageIdValue == "2")
						{
							this.owner.oStage.theme = "desert";
						}
						else if (this.stageIdValue == "3")
						{
							this.owner.oStage.theme = "snow";
						}
						else if (this.stageIdValue == "4")
						{
							this.owner.oStage.theme = "dungeon";
						}
						else
						{
							this.owner.oStage.theme = "garden";
						}
						// The overlay transition and the wall rebuild in state 2 run only outside
						// editor mode, when the theme changes, and for ids of at most two
						// characters. Otherwise break goes straight to the inspector step, keeping
						// the current walls and theme.
						if (this.owner.sGUIMode != "editor" && this.owner.oStage.theme != this.owner.oTheme.codeName && this.owner.oStage.id.Length <= 2)
						{
							this.owner.UI.Home.background.gameObject.SetActive(true);
							this.owner.UI.Home.background.MoveIn();
							this.owner.UI.Home.circle.gameObject.SetActive(true);
							this.owner.UI.Home.circle.MoveIn();
							this.owner.UI.Home.characters.gameObject.SetActive(true);
							this.owner.UI.Home.characters.MoveIn();
							return this.Yield(2, new WaitForSeconds(0.8f));
						}
						break;
					case 2:
						// Four balls are removed from play, so aBalls needs at least four entries.
						for (this.index = 0; this.index < 4; this.index++)
						{
							this.owner.aBalls[this.index].zapFromGame(true);
						}
						// Every wall not already in state 0 is moved back to state 0 at medium
						// speed.
						for (this.index = 0; this.index < this.owner.Walls.Length; this.index++)
						{
							if (this.owner.Walls[this.index].state != 0)
							{
								this.owner.Walls[this.index].moveToState(0, "medium");
							}
						}
						for (this.index = 0; this.index < this.owner.Walls.Length; this.index++)
						{
							// The null test is on trigger, but triggerObject is the object
							// destroyed and cleared.
							if (this.owner.Walls[this.index].trigger != null)
							{
								UnityEngine.Object.Destroy(this.owner.Walls[this.index].triggerObject as GameObject);
								this.owner.Walls[this.index].triggerObject = null;
							}
						}
						if (this.owner.aLevelExits.Count > 0)
						{
							this.owner.aLevelExits.Clear();
						}
						// A prop type of "0" means the wall has no prop, and each wall with a prop
						// has it destroyed and reset to "0".
						for (this.index = 0; this.index < this.owner.Walls.Length; this.index++)
						{
							if (this.owner.Walls[this.index].sPropType != "0")
							{
								this.owner.Walls[this.index].sPropType = "0";
								UnityEngine.Object.Destroy(this.owner.Walls[this.index].prop as GameObject);
								this.owner.Walls[this.index].prop = null;
							}
						}
						// The new theme is loaded before texturing, so the walls take textures
						// from the new stage's set.
						this.owner.oTheme.load(this.owner.oStage.theme);
						for (this.index = 0; this.index < this.owner.Walls.Length; this.index++)
						{
							// Random.Range with int arguments excludes the maximum, so the texture
							// index is 0 to 3 and the later rotation is 2 or 3.
							this.rotationValue = UnityEngine.Random.Range(0, 4);
							this.wallCube = this.owner.Walls[this.index].gameObject.transform.Find("Cube").gameObject;
							this.wallCube.GetComponent<Renderer>().material.mainTexture = this.owner.oTheme.textures[this.rotationValue];
							this.owner.Walls[this.index].texture = this.owner.oTheme.textures[this.rotationValue];
							this.rotationValue = UnityEngine.Random.Range(2, 4);
							this.owner.Walls[this.index].rotation = this.rotationValue;
						}
						// After 0.5 seconds, state 3 slides the home overlay back out.
						return this.Yield(3, new WaitForSeconds(0.5f));
					case 3:
						this.owner.UI.Home.background.MoveOut();
						this.owner.UI.Home.circle.MoveOut();
						this.owner.UI.Home.characters.MoveOut();
						break;
					default:
						return false;
				}
				this.owner.oStage.count = this.owner.aLevels.Length;
				Debug.Log("FILLING THE INSPECTOR");
				Debug.Log(">> oStage.id = " + this.owner.oStage.id + "   GUIInspectorPanel.StageId=" + this.owner.GUIInspectorPanel.StageId);
				// The inspector is refilled when it shows a different stage or oStage.force is
				// set; otherwise only the level choice is updated.
				if (this.owner.oStage.id != this.owner.GUIInspectorPanel.StageId || this.owner.oStage.force)
				{
					Debug.Log(">> FILL THE INSPECTOR");
					this.owner.GUIInspectorPanel.FillIn(this.owner.aLevels);
				}
				else
				{
					Debug.Log(">> NO NEED TO FILL THE INSPECTOR");
					Debug.Log(">> LOAD THE LEVEL:" + this.owner.oStage.levelIndexNext + "    PREVIOUS WAS : " + this.owner.oStage.levelIndex);
					if (this.owner.oStage.levelIndex != this.owner.oStage.levelIndexNext)
					{
						// If the target level's button is not selected, it is selected. If it
						// already is, levelLoad is called directly with nSwappingIndex + 1 and
						// "medium".
						if (!this.owner.oStage.levelbuttons[this.owner.oStage.levelIndexNext].IsSelected())
						{
							this.owner.oStage.levelbuttons[this.owner.oStage.levelIndexNext].Select();
						}
						else
						{
							this.owner.levelLoad(this.owner.oStage.id, this.owner.oStage.levelIndexNext, this.owner.nSwappingIndex + 1, "medium");
						}
					}
					else
					{
						Debug.Log(">> LEVEL WAS ALREADY SELECTED");
						// When the next level is already the current one, only the game panel is
						// shown, and only in game mode.
						if (this.owner.sGUIMode == "game")
						{
							this.owner.GUIGamePanel.Show();
						}
					}
				}
				// Stage ids longer than six characters that start with "cloud." open the inspector
				// by sliding it in when it is closed.
				if (this.owner.oStage.id.Length > 6 && this.owner.oStage.id.Substring(0, 6) == "cloud." && !this.owner.GUIInspectorPanel.isOpened)
				{
					this.owner.GUIInspectorPanel.Slide();
				}
				Debug.Log("INSPECTOR FILLED");
				this.YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Prepares a level swap by launching the drones' balls, then waits until nBallsToPickUp
	/// reaches zero before starting the levelSwap coroutine.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelSwapGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal int levelIndex;
		internal MainScript owner;

		public LevelSwapGenerator(int index, MainScript self_)
		{
			this.levelIndex = index;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new LevelSwapEnumerator(this.levelIndex, this.owner);
		}

		[System.Serializable]
		internal sealed class LevelSwapEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int ballLoopIndex;
			internal int ballsCount;
			internal string[] ballDef;
			internal int ballSpeed;
			internal int ballAngle;
			internal int levelIndex;
			internal MainScript owner;

			public LevelSwapEnumerator(int index, MainScript self_)
			{
				this.levelIndex = index;
				this.owner = self_;
			}

			public override bool MoveNext()
			{
				switch (this._state)
				{
					case 0:
						this.ballsCount = 0;
						Debug.Log("levelPreSwap Index:" + this.levelIndex);
						// This routine claims nSwappingIndex, and each later comparison ends it
						// quietly once another swap has written a different index.
						this.owner.nSwappingIndex = this.levelIndex;
						this.owner.bAllowTouch = false;
						this.owner.bBallIsMoving = true;
						// The shot count is reset except in the home, stages and story modes.
						if (this.owner.sGUIMode != "home" && this.owner.sGUIMode != "stages" && this.owner.sGUIMode != "story")
						{
							this.owner.ShotsUpdate(0);
						}
						this.owner.nBallsExited = 0;
						if (this.owner.nSwappingIndex != this.levelIndex)
						{
							return false;
						}
						if (this.owner.GUIWinPanel.IsOpened())
						{
							this.owner.GUIWinPanel.Close();
						}
						this.owner.UndoModeStop();
						this.owner.aUndoHistory = new UnityScript.Lang.Array();
						this.owner.aUndoHistorySwitchItems = new UnityScript.Lang.Array();
						this.owner.selector.hide();
						if (!this.owner.bIsModal)
						{
							this.owner.GUIModalPanel.SetActive(false);
						}
						if (this.owner.nSwappingIndex != this.levelIndex)
						{
							return false;
						}
						this.owner.bLevelIsLost = false;
						if (this.owner.nSwappingIndex != this.levelIndex)
						{
							return false;
						}
						// Each ballsDef entry is "speed,angle". With ballsDef ["10,45"], drone 0
						// gets 10 and 45, and drones 1 to 3 get the defaults -12 and 30. With no
						// entries, no drone starts and the count stays 0.
						this.ballsCount = this.owner.oLevel.ballsDef.length;
						this.owner.nBallsToPickUp = 0;
						if (this.ballsCount > 0)
						{
							for (this.ballLoopIndex = 0; this.ballLoopIndex < 4; this.ballLoopIndex++)
							{
								if (this.ballLoopIndex < this.ballsCount)
								{
									this.ballDef = this.owner.oLevel.ballsDef[this.ballLoopIndex].ToString().Split(',');
									this.ballSpeed = int.Parse(this.ballDef[0]);
									this.ballAngle = int.Parse(this.ballDef[1]);
								}
								else
								{
									this.ballSpeed = -12;
									this.ballAngle = 30;
								}
								// Each drone's startSequence result is added to the number of
								// balls that must be picked up before the swap goes on.
								this.owner.nBallsToPickUp = this.owner.nBallsToPickUp + this.owner.aDrones[this.ballLoopIndex].startSequence(this.levelIndex, this.ballSpeed, this.ballAngle);
								if (this.owner.nSwappingIndex != this.levelIndex)
								{
									return false;
								}
							}
						}
						this.owner.selector.hide();
						Debug.Log("BALLS TO PICKUP : " + this.owner.nBallsToPickUp);
						break;
					case 2:
						Debug.Log("CHECK BALLS TO PICKUP : " + this.owner.nBallsToPickUp);
						break;
					default:
						return false;
				}
				// This polls every 0.02 seconds through state 2 until nBallsToPickUp drops to
				// zero, stopping early if another swap takes over.
				if (this.owner.nBallsToPickUp > 0)
				{
					if (this.owner.nSwappingIndex != this.levelIndex)
					{
						return false;
					}
					return this.Yield(2, new WaitForSeconds(0.02f));
				}
				if (this.owner.nSwappingIndex == this.levelIndex)
				{
					Debug.Log("TEST sGUIMode = " + this.owner.sGUIMode);
					if (this.owner.sGUIMode == "game")
					{
						this.owner.GUIGamePanel.Show();
					}
					// The animated swap is started as a separate coroutine with the current
					// level's animation, and this routine ends.
					this.owner.StartCoroutine(this.owner.levelSwap(this.levelIndex, this.owner.oLevel.animation));
					this.YieldDefault(1);
				}
				return false;
			}
		}
	}

	/// <summary>
	/// Starts levelSwap for the given index and animation on the first MoveNext, without waiting,
	/// then ends.
	/// </summary>
	[System.Serializable]
	internal sealed class LevelSwapAnimatedGenerator : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal int levelIndex;
		internal string animationName;
		internal MainScript owner;

		public LevelSwapAnimatedGenerator(int index, string sAnimation, MainScript self_)
		{
			this.levelIndex = index;
			this.animationName = sAnimation;
			this.owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new LevelSwapAnimatedEnumerator(this.levelIndex, this.animationName, this.owner);
		}

		[System.Serializable]
		internal sealed partial class LevelSwapAnimatedEnumerator : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal int i;
			internal int dataIndex;
			internal GameObject placeholderObject;
			internal string pendingText;
			internal string dataPath;
			internal UnityScript.Lang.Array scratchArrayA;
			internal string scratchTextC;
			internal string scratchTextD;
			internal string scratchTextE;
			internal UnityScript.Lang.Array scratchArrayB;
			internal int ballX;
			internal int ballY;
			internal UnityScript.Lang.Array ballParts;
			internal GameObject currentObject;
			internal Transform currentTransform;
			internal UnityScript.Lang.Array levelItems;
			internal UnityScript.Lang.Array itemParts;
			internal string itemCode;
			internal int swapMode;
			internal string propType;
			internal int targetState;
			internal string binaryStates;
			internal int stateDigit;
			internal string triggerCode;
			internal string triggerData;
			internal int baseAngle;
			internal string emptyText;
			internal int dataX;
			internal int dataY;
			internal int scratchIntK;
			internal float scratchFloat;
			internal string scratchTextL;
			internal string bumperCode;
			internal int scratchIntL;
			internal string bumperRotCodeUp;
			internal string bumperRotCodeRight;
			internal string bumperRotCodeDown;
			internal string bumperRotCodeLeft;
			internal int scratchIntM;
			internal int scratchIntN;
			internal int exitRotation;
			internal int levelIndex;
			internal string animationName;
			internal MainScript owner;

			public LevelSwapAnimatedEnumerator(int index, string sAnimation, MainScript self_)
			{
				this.levelIndex = index;
				this.animationName = sAnimation;
				this.owner = self_;
			}

			public override bool MoveNext()
			{
				if (this._state == 0) this.owner.StartCoroutine(this.owner.levelSwap(this.levelIndex, this.animationName));
				this.YieldDefault(1);
				return false;
			}
		}
	}
}
