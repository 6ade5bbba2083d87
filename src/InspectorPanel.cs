/*
 * Side panel that lists a stage's levels as toggle buttons and forwards its button clicks to
 * MainScript. Awake caches MainScript and components from the template, the container and the
 * scroll view. Slide and FillIn call Awake themselves if MainScript is still null. FillIn rebuilds
 * one toggle per level inside a shared ToggleGroup, records each in MainScript.oStage.levelbuttons
 * and tells ScrollToSelected which button to bring into view. SetMode swaps between the game and
 * editor button sets, and the help arrow methods also switch MainScript's modal state.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InspectorPanel : MonoBehaviour
{
	private MainScript MainScript;
	public Toggle btLevelTemplate;
	public GameObject LevelsContainer;
	public ScrollRect LevelsScrollRect;
	private BtLevel BtLevel;
	private GUIAnim GUIAnim;
	private ToggleGroup ToggleGroup;
	private ScrollToSelected ScrollToSelected;
	public bool isOpened;
	public string StageId = string.Empty;
	public Text Bt2D3D;
	public TextMeshProUGUI MainTitle;
	public GameObject ButtonsGamePanel;
	public GameObject ButtonsEditorPanel;
	public GameObject HelpArrow;

	public virtual void Awake()
	{

		MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
		// FillIn reassigns this to each new button's BtLevel, so after a fill it holds the last
		// one.
		BtLevel = btLevelTemplate.gameObject.GetComponent("BtLevel") as BtLevel;
		GUIAnim = GetComponent("GUIAnim") as GUIAnim;
		ToggleGroup = LevelsContainer.GetComponent("ToggleGroup") as ToggleGroup;
		ScrollToSelected = LevelsScrollRect.GetComponent("ScrollToSelected") as ScrollToSelected;
	}

	public virtual void Start()
	{
	}

	public virtual void LocaleRefresh() // Refresh Locale
	{
		MainTitle.text = MainScript.DICO.GetString("stage");
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
		GUIAnim.MoveIn();
	}

	public virtual void Hide()
	{
		GUIAnim.MoveOut();
	}

	/// <summary>
	/// Toggles the panel: it hides when isOpened is true and shows otherwise.
	/// </summary>
	public virtual void Slide()
	{
		// Resolves references when Awake has not run yet.
		if (MainScript == null) Awake();
		if (this.isOpened == true)
		{
			this.isOpened = false;
			Hide();
		}
		else
		{
			if (MainScript.oStage.id.Length > 6 && MainScript.oStage.id.Substring(0, 6) == "cloud.")
			{
			}
			this.isOpened = true;
			if (MainScript.sGUIMode == "game")
			{
			}
			Show();
		}
	}


	public virtual void FillIn(Level[] aLevels)
	{
		int i;
		// cleaning old shit
		Toggle LevelToggle = null;
		GameObject LevelGO = null;
		if (MainScript == null) Awake();
		foreach (Transform child in LevelsContainer.transform)
		{
			// Unity defers Destroy to the end of the frame, so the old buttons stay present until
			// this call has returned.
			Destroy(child.gameObject);
		}

		// LEVEL BUTTONS
		MainScript.oStage.levelbuttons = new BtLevel[aLevels.Length];
		MainScript.oStage.selectedPrevious = null;
		StageId = MainScript.oStage.id;

		for (i = 0; i < aLevels.Length; i++)
		{
			LevelToggle = Instantiate(btLevelTemplate) as Toggle;
			LevelToggle.transform.SetParent(LevelsContainer.transform, false);

			LevelToggle.group = ToggleGroup;
			LevelToggle.isOn = false;

			// LevelButton
			BtLevel = LevelToggle.gameObject.GetComponent("BtLevel") as BtLevel;
			// The label is 1-based while levelIndex is 0-based: the first level shows 1 and has
			// levelIndex 0.
			BtLevel.SetText(Convert.ToString(i+1));
			
			BtLevel.levelIndex = i;// l'index utilisé en INTERNE // pa comme stage.id
			MainScript.oStage.levelbuttons[i] = BtLevel;
			Debug.Log("FILLIN LEVEL " + i + " locked = " + aLevels[i].locked);
			if (aLevels[i].locked == false)
			{
				// Perfect needs a nonzero shot record at or under par: 4 shots on par 5 qualifies,
				// while 0 shots never does.
				BtLevel.isPerfect = (aLevels[i].myStatShots <= aLevels[i].par && aLevels[i].myStatShots != 0);
				BtLevel.Enable();
				//HIGH LIGHT
				if (aLevels[i].index == MainScript.oStage.levelIndexNext)
				{
					Debug.Log("SELECTING LEVEL BUTTON : " + aLevels[i].index);
					BtLevel.Select();
					// If several levels match, the last one wins; if none match, LevelGO stays
					// null and so does ScrollToSelected.selected.
					LevelGO = BtLevel.gameObject;
				}
				BtLevel.SetStars(aLevels[i].myStatStars);
			}

			else
			{
				BtLevel.Disable();
			}
		}
		ScrollToSelected.selected = LevelGO;
	}

	public virtual void SetMode(string mode)
	{
		Debug.Log("INSPECTOR : SetMode "+mode);
		// Any other mode string leaves both button panels as they are.
		switch (mode)
		{
			case "editor":
				ButtonsGamePanel.SetActive(false);
				ButtonsEditorPanel.SetActive(true);
				break;
			case "game":
				ButtonsGamePanel.SetActive(true);
				ButtonsEditorPanel.SetActive(false);
				break;
		}
	}
	public virtual void HelpArrowShow()
	{
		HelpArrow.SetActive(true);
		// SET AS MODAL
		this.MainScript.bIsModal = true;
		// HelpArrowHide clears the same flag and panel, so the two calls are meant to be paired.
		this.MainScript.GUIModalPanel.SetActive(true);
	}

	public virtual void HelpArrowHide()
	{
		HelpArrow.SetActive(false);
		this.MainScript.bIsModal = false;
		this.MainScript.GUIModalPanel.SetActive(false);
	}

	public virtual void Bt2D3D_Click()
	{
		// Any label other than "2D" becomes "2D"; the text flips before the camera swap is
		// requested.
		if (Bt2D3D.text == "2D") Bt2D3D.text = "3D";
		else Bt2D3D.text = "2D";
		MainScript.CameraSwapAngle();
	}

	public virtual void BtShop_Click()
	{
		this.MainScript.GUIShopPanelDisplay();

	}


	public virtual void BtAddLevel_Click()
	{
		MainScript.levelAddClick();
	}

	public virtual void BtTrash_Click()
	{
		MainScript.levelTrashClick();
	}

	public virtual void BtChallenge_Click()
	{

		this.MainScript.GUIGamePopinChallengeClick();

	}

	public virtual void BtFullScreen_Click()
	{
		Screen.fullScreen = !Screen.fullScreen;
	}

	public virtual void Main()
	{
	}
}
