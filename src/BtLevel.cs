/// <summary>
/// A level-select button: Awake finds MainScript on the main camera and this object's Toggle, then
/// hides the background and perfect icon. Callers fill it with SetText and SetStars, then call
/// Enable or Disable. Select switches this toggle on and the stage's previously selected button
/// off, and ChangeState loads the level while the toggle is on.
/// </summary>
[System.Serializable]
public class BtLevel : UnityEngine.MonoBehaviour
{
	#region Fields
	public int btId;
	public int levelIndex;
	MainScript MainScript;
	public TMPro.TextMeshProUGUI textField;
	public string Data;
	UnityEngine.UI.Toggle toggleButton;
	public UnityEngine.GameObject blueBackground;
	public UnityEngine.GameObject iconPerfect;
	public UnityEngine.GameObject iconLock;
	public UnityEngine.GameObject[] iconStars = new UnityEngine.GameObject[3];
	public bool isPerfect;
	private UnityEngine.GameObject container;
	#endregion

	#region Methods
	public void Awake()
	{
		// MainScript is looked up by type name on the main camera, so Awake needs a main camera
		// carrying that component.
		this.MainScript = ((MainScript)UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().GetComponent("MainScript"));
		this.toggleButton = ((UnityEngine.UI.Toggle)this.GetComponent(typeof(UnityEngine.UI.Toggle)));
		this.blueBackground.SetActive(false);
		this.iconPerfect.SetActive(false);
	}

	public void ChangeState()
	{
		if (this.toggleButton.isOn == true) this.MainScript.levelLoad(this.MainScript.oStage.id, this.levelIndex, (this.MainScript.nSwappingIndex + 1), "medium");
	}

	public void SetText(string text)
	{
		this.textField.text = text;
	}

	public void SetStars(int starsNumber)
	{
		int i;
		i = 0;
		while (i < this.iconStars.Length)
		{
			// The first starsNumber icons are shown: 2 shows icons 0 and 1 and hides icon 2, and
			// any value above three shows all.
			if (i < starsNumber) this.iconStars[i].SetActive(true);
			else this.iconStars[i].SetActive(false);
			i++;
		}
	}

	public void Enable()
	{
		// The blue background shows only while this level's recorded shot count is zero.
		this.blueBackground.SetActive((this.MainScript.aLevels[this.levelIndex].myStatShots == 0));
		this.toggleButton.interactable = true;
		this.iconPerfect.SetActive(this.isPerfect);
		// The lock icon is shown exactly when the perfect icon is hidden.
		this.iconLock.SetActive(!(this.isPerfect));
	}

	public void Disable()
	{
		int i;
		this.toggleButton.interactable = false;
		this.iconPerfect.SetActive(false);
		this.iconLock.SetActive(false);
		for (i = 0; i < this.iconStars.Length; i++) this.iconStars[i].SetActive(false);
	}

	public bool IsSelected()
	{
		return this.toggleButton.isOn;
	}

	public void Select()
	{
		this.container = this.transform.parent.gameObject;
		if (this.toggleButton.interactable == true)
		{
			// The current selection is saved before this toggle turns on, so the earlier button
			// can be switched off next.
			this.MainScript.oStage.selectedPrevious = this.MainScript.oStage.selectedLevel;
			this.toggleButton.isOn = true;
			if (this.MainScript.oStage.selectedPrevious != null) this.MainScript.oStage.selectedPrevious.toggleButton.isOn = false;
		}
	}

	public void Main()
	{
	}
	#endregion
}
