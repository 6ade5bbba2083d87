/*
 * Drives the editor's top bar. It shows and hides itself and the per-mode sub-bars, and turns
 * toggle clicks into calls on the parent EditorPanel. EditorPanel holds the current mode string.
 * ShowModeBar reads that mode to slide the old sub-bar out before sliding the new one in, and then
 * stores the new mode. Awake must run before any handler, because every handler goes through the
 * EditorPanel found on the parent transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
		
[Serializable]
public class EditorBarPanel : MonoBehaviour
{
	private MainScript MainScript;
	
	private GUIAnim GUIAnim;
	
	private EditorPanel EditorPanel;
	
	/// <summary>
	/// Starts true, so the first Show call runs in full.
	/// </summary>
	private bool isHidden = true;
	
	/// <summary>
	/// Maps mode names to their sub-bars and is filled in Start. Modes with no entry, such as
	/// "balls" or an empty mode, simply get no sub-bar animated.
	/// </summary>
	private Dictionary<string, GUIAnim> modePanels = new Dictionary<string, GUIAnim>();
	
	public GUIAnim ModeDrawPanel;
	
	public GUIAnim ModeToolsPanel;
	
	public GUIAnim ModeCloudPanel;
	
	public GUIAnim ModeThemePanel;
	
	public GUIAnim ModeSwitchPanel;
	
	public GameObject BtQuit;
	
	public Button BtSave;
	
	public Toggle BtModeDraw;
	
	public Toggle BtModeTriggers;
	
	public Toggle BtModeBalls;
	
	public Toggle BtModeTheme;
	
	public Toggle BtMiddleModeEraser;
	
	public Toggle BtMiddleModeCloud;
	
	public Toggle BtDrawMode_Hole;
	
	public Toggle BtDrawMode_Ground;
	
	public Toggle BtDrawMode_Wall;
	
	public Toggle BtTriggersMode_Slider;
	
	public Toggle BtTriggersMode_Teleport;
	
	public Toggle BtTriggersMode_Switch;
	
	public Toggle BtTriggersMode_Exit;
	
	public virtual void Awake()
	{
		MainScript = Camera.main.GetComponent<Camera>().GetComponent("MainScript") as MainScript;
		EditorPanel = transform.parent.GetComponent("EditorPanel") as EditorPanel;
		GUIAnim = GetComponent("GUIAnim") as GUIAnim;
	}
	
	public virtual void Start()
	{
		modePanels["draw"] = ModeDrawPanel;
		modePanels["triggers"] = ModeToolsPanel;
		modePanels["cloud"] = ModeCloudPanel;
		modePanels["theme"] = ModeThemePanel;
		modePanels["switch"] = ModeSwitchPanel;
	}
	
	public virtual void Show()
	{
		if (isHidden == true)
		{
			if (GUIAnim == null) GUIAnim = GetComponent("GUIAnim") as GUIAnim;
			gameObject.SetActive(true);
			GUIAnim.MoveIn();
			isHidden = false;
			// The grid of cell buttons is built lazily, on the first time the bar is shown.
			if (!EditorPanel.Grid.isCreated) EditorPanel.Grid.Create();
		}
	}
	
	public virtual void Hide()
	{
		if (!isHidden)
		{
			if (GUIAnim == null) GUIAnim = GetComponent("GUIAnim") as GUIAnim;
			GUIAnim.MoveOut();
			isHidden = true;
		}
	}
	
	public virtual void ShowModeBar(string mode)
	{
		// Choosing the mode already active does nothing. Otherwise the old sub-bar is hidden
		// first, because HideCurrentModeBar reads and resets the stored mode, and only then is the
		// new mode stored.
		if (mode != EditorPanel.GetMode())
		{
			HideCurrentModeBar();
			if (modePanels.ContainsKey(mode))
			{
				modePanels[mode].gameObject.SetActive(true);
				modePanels[mode].MoveIn();
			}
			// The eraser button is disabled only in "balls" mode; every other mode re-enables it.
			switch (mode)
			{
				case "balls":
					{
						BtMiddleModeEraser.interactable = false;
						break;
					}
				default:
					{
						BtMiddleModeEraser.interactable = true;
						break;
					}
			}
			EditorPanel.SetMode(mode);
		}
	}
	
	public virtual void HideCurrentModeBar()
	{
		string currentMode = null;
		currentMode = EditorPanel.GetMode();
		Debug.Log("HideCurrentModeBar CURRENT MODE = " + currentMode);
		if (modePanels.ContainsKey(currentMode))
		{
			modePanels[currentMode].MoveOut();
		}
		// Leaving "switch" falls back to "draw", while any other mode clears the mode to an empty
		// string. ShowModeBar then overwrites either value with the requested mode.
		if (currentMode == "switch")
		{
			EditorPanel.SetMode("draw");
		}
		else
		{
			EditorPanel.SetMode(string.Empty);
		}
	}
	
	/// <summary>
	/// Quitting is handed to the editor GUI's cancel flow rather than closing directly.
	/// </summary>
	public virtual void BtQuit_Click()
	{
		MainScript.GUIEditor.EditionCancelTry();
	}
	
	public virtual void BtModeDraw_Click()
	{
		Debug.Log("BtModeDraw_Click : isOn" + BtModeDraw.isOn);
		// A mode toggle that is switched off is forced back on, so clicking the active mode never
		// leaves the bar with no mode selected. The other toggle handlers below follow the same
		// rule.
		if (BtModeDraw.isOn == true)
		{
			EditorPanel.Activate("draw");
		}
		else
		{
			BtModeDraw.isOn = true;
		}
	}
	
	public virtual void BtModeTriggers_Click()
	{
		Debug.Log("BtModeTriggers_Click : isOn" + BtModeTriggers.isOn);
		if (BtModeTriggers.isOn == true)
		{
			EditorPanel.Activate("triggers");
		}
		else
		{
			BtModeTriggers.isOn = true;
		}
	}
	
	public virtual void BtModeBalls_Click()
	{
		Debug.Log("BtModeBalls_Click : isOn" + BtModeBalls.isOn);
		if (BtModeBalls.isOn == true)
		{
			EditorPanel.Activate("balls");
		}
		else
		{
			BtModeBalls.isOn = true;
		}
	}
	
	public virtual void BtModeTheme_Click()
	{
		Debug.Log("BtModeTheme_Click : isOn" + BtModeTheme.isOn);
		if (BtModeTheme.isOn == true)
		{
			EditorPanel.Activate("theme");
		}
		else
		{
			BtModeTheme.isOn = true;
		}
	}
	
	public virtual void BtEraser_Click()
	{
		EditorPanel.SwapEraser(true);
	}
	
	public virtual void BtDrawMode_Hole_Click()
	{
		if (BtDrawMode_Hole.isOn == true)
		{
			// The draw states are 0 for hole, 1 for ground and 2 for wall.
			EditorPanel.DrawMode_ChangeState(0);
		}
		else
		{
			BtDrawMode_Hole.isOn = true;
		}
	}
	
	public virtual void BtDrawMode_Ground_Click()
	{
		if (BtDrawMode_Ground.isOn == true)
		{
			EditorPanel.DrawMode_ChangeState(1);
		}
		else
		{
			BtDrawMode_Ground.isOn = true;
		}
	}
	
	public virtual void BtDrawMode_Wall_Click()
	{
		if (BtDrawMode_Wall.isOn == true)
		{
			EditorPanel.DrawMode_ChangeState(2);
		}
		else
		{
			BtDrawMode_Wall.isOn = true;
		}
	}
	
	public virtual void BtTriggersMode_Slider_Click()
	{
		if (BtTriggersMode_Slider.isOn == true)
		{
			// Each trigger toggle selects its own trigger tool on EditorPanel.
			EditorPanel.TriggersMode_SelectModeSlider();
		}
		else
		{
			BtTriggersMode_Slider.isOn = true;
		}
	}
	
	public virtual void BtTriggersMode_Teleport_Click()
	{
		if (BtTriggersMode_Teleport.isOn == true)
		{
			EditorPanel.TriggersMode_SelectModeTeleport();
		}
		else
		{
			BtTriggersMode_Teleport.isOn = true;
		}
	}
	
	public virtual void BtTriggersMode_Switch_Click()
	{
		if (BtTriggersMode_Switch.isOn == true)
		{
			EditorPanel.TriggersMode_SelectModeSwitch();
		}
		else
		{
			BtTriggersMode_Switch.isOn = true;
		}
	}
	
	public virtual void BtTriggersMode_Exit_Click()
	{
		if (BtTriggersMode_Exit.isOn == true)
		{
			EditorPanel.TriggersMode_SelectModeExit();
		}
		else
		{
			BtTriggersMode_Exit.isOn = true;
		}
	}
	
	public virtual void Main()
	{
	}
}
