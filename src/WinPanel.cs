/*
 * Runs the end-of-level win panel. Open is a coroutine, so it must be started with StartCoroutine.
 * It resets the stars, the rating toggles and the decorative balls, then reveals the stars with
 * sounds, fireworks and scale punches while it tallies the bonuses. Level data comes from
 * MainScript, which is read from the main camera and indexed by oStage.levelIndex into aLevels.
 * The five Note toggles record the player's rating of the level. The button handlers call Close
 * and then go to the next level or stage, replay the level, or leave.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class WinPanel: MonoBehaviour {
	private MainScript MainScript;
	private GUIAnim GUIAnim;
	public ParticleSystem fireworks;
	public GUIAnim Star1;
	public GUIAnim Star2;
	public GUIAnim Star3;
	public UnityEngine.UI.Toggle Note1;
	public UnityEngine.UI.Toggle Note2;
	public UnityEngine.UI.Toggle Note3;
	public UnityEngine.UI.Toggle Note4;
	public UnityEngine.UI.Toggle Note5;
	/// <summary>
	/// The counters start at -1, so the first increment in Open shows index 0. They are fields, so
	/// each later win in the same tier shows the next ball (0, 1, 2, 0… for three balls).
	/// </summary>
	private int BallCpt1Star = -1;
	private int BallCpt2Stars = -1;
	private int BallCpt3Stars = -1;
	public GameObject[] Balls1Star;
	public GameObject[] Balls2Stars;
	public GameObject[] Balls3Stars;
	public GUIAnim PerfectLabel;
	public TMPro.TextMeshProUGUI PerfectText;
	public void Awake ()
	{
		// MainScript is looked up on the main camera's GameObject.
		this.MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		this.GUIAnim = this.GetComponent("GUIAnim") as GUIAnim;
	}
	public void Start ()
	{
	}
	public void LocaleRefresh ()
	{
		this.PerfectText.text = this.MainScript.DICO.GetString("perfect");
	}
	public IEnumerator Open (bool bNewRecord, int nStarsBefore, int nScoreBefore, int nStars)
	{
		// Unity runs Awake only on an active object, and this panel activates itself later in
		// Open. Open may therefore run before Awake, so it calls Awake here.
		if (this.MainScript == null)
		{
			this.Awake();
		}
		int nLevelPar = default(int);
		int nActualPar = default(int);
		string sActualParDisplay = default(string);
		string sComputeParDisplay = default(string);
		Vector3 vPosition = default(Vector3);
		int nLevelShotsCountRef = default(int);
		int i = default(int);
		int nNewScore = default(int);
		this._isOpened = true;
		this.fireworks.Clear();
		this.Star1.MoveOut();
		this.Star2.MoveOut();
		this.Star3.MoveOut();
		this.PerfectLabel.MoveOut();
		this.Note1.isOn = false;
		this.Note2.isOn = false;
		this.Note3.isOn = false;
		this.Note4.isOn = false;
		this.Note5.isOn = false;
		// These checks turn on as many toggles as the stored rating. For example, a myNote of 3
		// turns on Note1 to Note3.
		if (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote > 0)
		{
			this.Note1.isOn = true;
		}
		if (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote > 1)
		{
			this.Note2.isOn = true;
		}
		if (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote > 2)
		{
			this.Note3.isOn = true;
		}
		if (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote > 3)
		{
			this.Note4.isOn = true;
		}
		if (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote > 4)
		{
			this.Note5.isOn = true;
		}
		i = 0;
		while (i < this.Balls1Star.Length)
		{
			this.Balls1Star[i].SetActive(false);
			++i;
		}
		i = 0;
		while (i < this.Balls2Stars.Length)
		{
			this.Balls2Stars[i].SetActive(false);
			++i;
		}
		i = 0;
		while (i < this.Balls3Stars.Length)
		{
			this.Balls3Stars[i].SetActive(false);
			++i;
		}
		// Zero stars uses the one-star ball set. Each tier cycles through its own array and resets
		// its counter to 0 when the counter reaches the array length.
		switch (nStars)
		{
			case 0:
			case 1:
			{
				this.BallCpt1Star++;
				if (this.BallCpt1Star == this.Balls1Star.Length)
				{
					this.BallCpt1Star = 0;
				}
				this.Balls1Star[this.BallCpt1Star].SetActive(true);
				break;
			}
			case 2:
			{
				this.BallCpt2Stars++;
				if (this.BallCpt2Stars == this.Balls2Stars.Length)
				{
					this.BallCpt2Stars = 0;
				}
				this.Balls2Stars[this.BallCpt2Stars].SetActive(true);
				break;
			}
			case 3:
			{
				this.BallCpt3Stars++;
				if (this.BallCpt3Stars == this.Balls3Stars.Length)
				{
					this.BallCpt3Stars = 0;
				}
				this.Balls3Stars[this.BallCpt3Stars].SetActive(true);
				break;
			}
		}
		this.gameObject.SetActive(true);
		this.GUIAnim.MoveIn();
		nLevelPar = this.MainScript.aLevels[this.MainScript.oStage.levelIndex].star3;
		// This is the shot count minus star3. With star3 = 10, 8 shots gives -2, shown as "-2",
		// and 12 shots gives +2, shown as "+2".
		nActualPar = (nLevelPar - this.MainScript.nShotsCount) * -1;
		nLevelShotsCountRef = this.MainScript.aLevels[this.MainScript.oStage.levelIndex].par;
		Debug.Log("SHOTS COUNT REF : " + nLevelShotsCountRef);
		Debug.Log("MY SHOTS COUNT : " + this.MainScript.nShotsCount);
		// The perfect label uses the level's par field, not star3, and it also shows when the
		// player takes fewer shots than par.
		if (this.MainScript.nShotsCount <= nLevelShotsCountRef)
		{
			Debug.Log("PERFECT !!");
			this.PerfectLabel.gameObject.SetActive(true);
			this.PerfectLabel.MoveIn();
		}
		sActualParDisplay = string.Empty;
		if (nActualPar > 0)
		{
			sActualParDisplay = sActualParDisplay + "+";
		}
		sActualParDisplay = sActualParDisplay + nActualPar.ToString();
		this.MainScript.SoundWin.Play();
		bNewRecord = true;
		this.fireworks.Play();
		if (bNewRecord == true)
		{
			if (nStars >= 2)
			{
				// For two or more stars, an extra sound and a second burst of fireworks play half
				// a second before any star appears.
				yield return new WaitForSeconds(0.5f);
				this.MainScript.SoundWinExtra.Play();
				this.fireworks.Play();
			}
		}
		if (nStars >= 1)
		{
			yield return new WaitForSeconds(0.5f);
			this.Star1.gameObject.SetActive(true);
			this.Star1.MoveIn();
			// Each star in turn waits 0.5 s, slides in and punches the panel scale by 0.2 on x and
			// y for 0.3 s.
			iTween.PunchScale(this.gameObject, new Hashtable{
				{
					"amount", 
					new Vector3(0.2f, 0.2f, 0f)
				}, 
				{
					"time", 
					0.3f
				}
			});
		}
		if (nStars >= 2)
		{
			yield return new WaitForSeconds(0.5f);
			this.Star2.gameObject.SetActive(true);
			this.Star2.MoveIn();
			iTween.PunchScale(this.gameObject, new Hashtable{
				{
					"amount", 
					new Vector3(0.2f, 0.2f, 0f)
				}, 
				{
					"time", 
					0.3f
				}
			});
		}
		if (nStars >= 3)
		{
			yield return new WaitForSeconds(0.5f);
			this.Star3.gameObject.SetActive(true);
			this.Star3.MoveIn();
			iTween.PunchScale(this.gameObject, new Hashtable{
				{
					"amount", 
					new Vector3(0.2f, 0.2f, 0f)
				}, 
				{
					"time", 
					0.3f
				}
			});
		}
		if (bNewRecord == true)
		{
			if (nStars == 0)
			{
				// With no stars, this reads the stored score and pauses only if it beats the score
				// from before.
				nNewScore = this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myStatScore;
				if (nNewScore > nScoreBefore)
				{
					yield return new WaitForSeconds(0.5f);
				}
			}
			// Only stars earned beyond nStarsBefore add bonuses. The tally starts from
			// nScoreBefore, and each step pauses only when it raises the running best.
			if (nStars > nStarsBefore)
			{
				nNewScore = nScoreBefore;
				if (nStars >= 1 && nStarsBefore < 1)
				{
					this.StartCoroutine(this.MainScript.GUIBlueberriePanel.PlayAnimWin(1));
					this.MainScript.SoundWin.Play();
					// The first star replaces the tally with a value based on par. For example, a
					// par of 5 gives 1200 + 250 × 105 = 27450.
					nNewScore = 1200 + 250 * (this.MainScript.aLevels[this.MainScript.oStage.levelIndex].par + 100);
					if (nNewScore > nScoreBefore)
					{
						nScoreBefore = nNewScore;
						yield return new WaitForSeconds(0.3f);
					}
				}
				if (nStars >= 2 && nStarsBefore < 2)
				{
					this.StartCoroutine(this.MainScript.GUIBlueberriePanel.PlayAnimWin(1));
					this.MainScript.SoundWin.Play();
					this.GUIGamePopinFloatingScorePop(this.Star2.transform.position, "+2400");
					nNewScore = nNewScore + 2400;
					if (nNewScore > nScoreBefore)
					{
						nScoreBefore = nNewScore;
						yield return new WaitForSeconds(0.3f);
					}
				}
				if (nStars >= 3 && nStarsBefore < 3)
				{
					this.StartCoroutine(this.MainScript.GUIBlueberriePanel.PlayAnimWin(1));
					this.MainScript.SoundWin.Play();
					this.GUIGamePopinFloatingScorePop(this.Star3.transform.position, "+5000");
					nNewScore = nNewScore + 5000;
					if (nNewScore > nScoreBefore)
					{
						nScoreBefore = nNewScore;
						yield return new WaitForSeconds(0.3f);
					}
				}
			}
			if (nStars == 3)
			{
				if (nActualPar < 0)
				{
					yield return new WaitForSeconds(0.4f);
					// The loop runs once for each shot under star3 and adds 3500 each time. For
					// example, an nActualPar of -2 runs for i = -1 and i = 0, which adds 7000.
					for (i = nActualPar + 1; i <= 0; ++i)
					{
						sComputeParDisplay = i.ToString();
						yield return new WaitForSeconds(0.4f);
						nNewScore = nNewScore + 3500;
						if (nNewScore > nScoreBefore)
						{
							nScoreBefore = nNewScore;
							yield return new WaitForSeconds(0.1f);
						}
					}
				}
			}
		}
	}
	public void Close ()
	{
		this._isOpened = false;
		// The local log is submitted only when the gamer's FBid is not empty.
		if (this.MainScript.oGamer.FBid != string.Empty)
		{
			this.MainScript.localLog.submit();
		}
		this.fireworks.Stop();
		this.GUIAnim.MoveOut();
	}
	public bool IsOpened ()
	{
		return this._isOpened;
	}
	private bool _isOpened;
	public void Note1_Click ()
	{
		this.Note(1);
	}
	public void Note2_Click ()
	{
		this.Note(2);
	}
	public void Note3_Click ()
	{
		this.Note(3);
	}
	public void Note4_Click ()
	{
		this.Note(4);
	}
	public void Note5_Click ()
	{
		this.Note(5);
	}
	/// <summary>
	/// For ratings 1 to 5, the first myNote toggles turn on and the rest turn off. Other values
	/// leave the toggles as they are but are still stored below.
	/// </summary>
	public void Note (int myNote)
	{
		switch (myNote)
		{
			case 1:
			{
				this.Note1.isOn = true;
				this.Note2.isOn = false;
				this.Note3.isOn = false;
				this.Note4.isOn = false;
				this.Note5.isOn = false;
				break;
			}
			case 2:
			{
				this.Note1.isOn = true;
				this.Note2.isOn = true;
				this.Note3.isOn = false;
				this.Note4.isOn = false;
				this.Note5.isOn = false;
				break;
			}
			case 3:
			{
				this.Note1.isOn = true;
				this.Note2.isOn = true;
				this.Note3.isOn = true;
				this.Note4.isOn = false;
				this.Note5.isOn = false;
				break;
			}
			case 4:
			{
				this.Note1.isOn = true;
				this.Note2.isOn = true;
				this.Note3.isOn = true;
				this.Note4.isOn = true;
				this.Note5.isOn = false;
				break;
			}
			case 5:
			{
				this.Note1.isOn = true;
				this.Note2.isOn = true;
				this.Note3.isOn = true;
				this.Note4.isOn = true;
				this.Note5.isOn = true;
				break;
			}
		}
		// As in NextLevelClick_Callback, only stages whose id has fewer than six characters are
		// written to the mystatlevels table. The rating and row id are passed as parameters.
		if (this.MainScript.oStage.id.Length < 6)
		{
			Mono.Data.Sqlite.SqliteCommand SQLCommand = null;
			Mono.Data.Sqlite.SqliteDataReader dataReader = null;
			SQLCommand = this.MainScript.SQLConnexionStats.CreateCommand();
			SQLCommand.CommandText = "UPDATE mystatlevels SET mynote = @note WHERE id = @id;";
			SQLCommand.Parameters.AddWithValue("@note", myNote);
			SQLCommand.Parameters.AddWithValue("@id", this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myStatId);
			SQLCommand.ExecuteNonQuery();
			SQLCommand.Dispose();
		}
		// The rating is copied into both the current level object and the aLevels entry, so that
		// the next Open shows the same toggles.
		this.MainScript.oLevel.myNote = myNote;
		this.MainScript.aLevels[this.MainScript.oStage.levelIndex].myNote = myNote;
		this.MainScript.localLogNoteUpdate(this.MainScript.oStage.id, this.MainScript.oStage.levelIndex, myNote);
	}
	public void GUIGamePopinFloatingScorePop (Vector3 vPosition, string sText)
	{
	}
	public void NextLevelClick ()
	{
				// Close clears the opened flag, stops the fireworks and slides the panel out
				// before the next level is chosen.
				this.Close();
		if (Application.isEditor == true)
		{
			this.NextLevelClick_Callback();
			return;
		}
		this.NextLevelClick_Callback();
	}
	public void NextLevelClick_Callback ()
	{
		int i = default(int);
		string sErrorCodeDesc = string.Empty;
		int nCurrentStage = default(int);
		int nNextStageId;
		int nNextStage = default(int);
		if (this.MainScript == null)
		{
			this.Awake();
		}
		// Not the last level of the stage: selects the button of the first level from the current
		// one onward with no recorded shots, or of the stage's last level.
		if (this.MainScript.oStage.levelIndex < this.MainScript.oStage.count - 1)
		{
			i = this.MainScript.oStage.levelIndex;
			while (i < this.MainScript.oStage.count - 1 && this.MainScript.aLevels[i].myStatShots > 0)
			{
				++i;
			}
			this.MainScript.oStage.levelbuttons[i].Select();
		}
		else if (this.MainScript.oStage.id.Length < 6)
		{
			// The stage id is parsed as a number, and the next stage is that number plus one, so
			// "12" becomes "13". Its video plays before the stage loads with -1 and false.
			nCurrentStage = UnityScript.Lang.UnityBuiltins.parseInt(this.MainScript.oStage.id);
			nNextStageId = nCurrentStage + 1;
			nNextStage = nNextStageId;
			this.MainScript.sSTAGEID = nNextStageId.ToString();
			this.MainScript.stagePlayVideo(this.MainScript.sSTAGEID);
			this.MainScript.stageLoad(this.MainScript.sSTAGEID, -1, false);
		}
		else
		{
			// For stages whose id has six or more characters, the last level only slides the
			// inspector panel, and only if that panel is open.
			if (this.MainScript.GUIInspectorPanel.isOpened == true)
			{
				this.MainScript.GUIInspectorPanel.Slide();
			}
		}
	}
	public void RefreshClick ()
	{
		// The panel closes before MainScript reloads the current level.
		this.Close();
		this.MainScript.levelRefresh();
	}
	public void CloseClick ()
	{
				this.Close();
		this.MainScript.GUICloseMode();
	}
}
