[System.Serializable]
public partial class PopinMessageSmall : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Looked up in Start; it owns the modal flag and the panels this popin opens.
    /// </summary>
    private MainScript MainScript;
    /// <summary>
    /// True from Display until Hide, and Hide does nothing while it is false.
    /// </summary>
    public bool isDisplayed;
    /// <summary>
    /// Chooses what the button handlers do; Hide empties it, so any later click takes the default
    /// branch.
    /// </summary>
    private string displayContext;
    /// <summary>
    /// Never cleared by Hide, so after a YESNO popin Ok_Click stays inert until the next Display
    /// sets another type.
    /// </summary>
    private string displayType;

    public UnityEngine.GameObject GUIFBPicture;
    public UnityEngine.GameObject GUIButtonsContainer;

    public virtual void Start()
    {
        this.MainScript = ((MainScript)UnityEngine.Camera.main.GetComponent("MainScript"));
        this.GUIFBPicture.SetActive(false);
    }

    /// <summary>
    /// With keepModal true the modal flag and modal panel are left as they are.
    /// </summary>
    public virtual void Hide(bool keepModal)
    {
        if (this.isDisplayed)
        {
            // Stops a pending auto-hide from this display firing after a manual close.
            this.CancelInvoke("HideInvoked");
            this.isDisplayed = false;

            if (!(keepModal))
            {
                this.MainScript.bIsModal = false;
                this.MainScript.GUIModalPanel.SetActive(false);
            }
            this.displayContext = string.Empty;
        }
    }

    /// <summary>
    /// Scheduled and cancelled by its name as a string, so renaming it breaks Invoke and
    /// CancelInvoke.
    /// </summary>
    public virtual void HideInvoked()
    {
        this.Hide(false);
    }

    public virtual void Display(string type, string context, string id, string text, int duration)
    {
        // A visible YESNO popin is never replaced; any other popin is replaced and its timer
        // dropped.
        if (this.isDisplayed)
        {
            if (this.displayType == "YESNO")
                return;

            this.CancelInvoke("HideInvoked");
        }

        this.displayContext = context;
        this.displayType = type;

        // The picture is only ever hidden here; a non-empty id leaves its current state unchanged.
        if (id == string.Empty)
            this.GUIFBPicture.SetActive(false);


        UnityEngine.Debug.Log("PopinMessage Small Display");

        switch (type)
        {
            case "YESNO":
                this.MainScript.SoundWin.Play();
                // Forcing zero means a YESNO popin never auto-hides and waits for Yes or No.
                duration = 0;
                this.MainScript.GUIModalPanel.SetActive(true);
                this.GUIButtonsContainer.SetActive(true);
                this.MainScript.bIsModal = true;
                this.MainScript.GUIModalPanel.SetActive(true);
                break;

            default:
                this.GUIButtonsContainer.SetActive(false);

                // Zero duration makes the popin modal until clicked; a positive one leaves input
                // free, e.g. a duration of 3 hides it after 3 seconds.
                if (duration == 0)
                {
                    this.MainScript.bIsModal = true;
                    this.MainScript.GUIModalPanel.SetActive(true);
                }
                else
                {
                    this.MainScript.bIsModal = false;
                    this.MainScript.GUIModalPanel.SetActive(false);
                }
                break;
        }

        this.isDisplayed = true;

        // A negative duration schedules nothing and leaves a non-modal popin until a click hides
        // it.
        if (duration > 0)
            this.Invoke("HideInvoked", duration);
    }

    public virtual void Ok_Click()
    {
        UnityEngine.Debug.Log("PopinMessageSmall : Ok_Click");
        // Only for non YESNo type
        if (this.displayType != "YESNO")
        {
            this.CancelInvoke("HideInvoked");

            switch (this.displayContext)
            {
                case "lab":
                    // Opens the inspector panel only if it is closed, then closes the popin and
                    // the modal.
                    if (!(this.MainScript.GUIInspectorPanel.isOpened))
                        this.MainScript.GUIInspectorPanel.Slide();
                    this.Hide(false);
                    break;
                case "fromshop":
                    // Closes the popin but keeps the modal panel up.
                    this.Hide(true);
                    break;
                case "screensmall":
                    this.Hide(false);
                    // Hide first, then switch the screen to full screen.
                    this.MainScript.GUIScreenFullScreenGo();
                    break;
                default:
                    this.Hide(false);
                    break;
            }
        }
    }

    //	YesNo Request
    public virtual void Yes_Click()
    {
        UnityEngine.Debug.Log("PopinMessageSmall : Yes_Click For Display Context : " + this.displayContext);

        // There is no type check, so Yes acts on whatever context was last set.
        switch (this.displayContext)
        {
            case "editorcancel":
                // Cancel Edition Mode from GUIEditor
                this.MainScript.GUIEditor.EditionCancel();
                this.Hide(false);
                break;
            case "leveladd":
                // This is when we add a level if current one is the last one.
                this.StartCoroutine(this.MainScript.levelAdd(string.Empty, false));
                this.Hide(false);
                break;

            case "leveltrash":
                // We want to trash the current level -> We load next level in train and then yes answer.
                this.StartCoroutine(this.MainScript.levelTrash());
                this.Hide(false);
                break;

            case "helpmode":
                this.Hide(false);
                break;

            case "solutionuse":
                // Yes leaves this popin open and modal.
                break;

            default:
                this.Hide(false);
                break;
        }
    }

    //	YesNo Request
    public virtual void No_Click()
    {
        UnityEngine.Debug.Log("PopinMessageSmall : No_Click For Display Context : " + this.displayContext);

        switch (this.displayContext)
        {
            case "editorcancel":
                // Don't cancel and keep Edition Mode from Editor
                this.Hide(false);
                break;
            case "leveladd":
                // This is when we add a level if current one is the last one.
                this.StartCoroutine(this.MainScript.levelAdd("empty", false));
                this.Hide(false);
                break;

            case "leveltrash":
                // We don't want to trash the current level and we got nothing to do - Simple close popin.
                this.Hide(false);
                break;

            case "lostwrongorder":
                // Level isn't at the right level (user ask to go, refresh level)
                this.Hide(false);
                // The context was already read by the switch, so hiding before the refresh loses
                // nothing.
                this.MainScript.levelRefresh();
                break;

            case "helpmode":
                // End Using Help Mode - Back to Shop
                this.Hide(false);
                this.MainScript.GUIShopPanelDisplay();
                break;

            case "solutionuse":
                // Keeps the modal panel active when the popin closes.
                this.Hide(true);
                break;
            default:
                this.Hide(false);
                break;
        }
    }
    /// <summary>
    /// Unlike Ok it also runs for YESNO popins; the pending timer is cancelled inside Hide.
    /// </summary>
    public virtual void Close_Click()
    {
        UnityEngine.Debug.Log("PopinMessageSmall : Close_Click");
        switch (this.displayContext)
        {
            case "lab":
                if (!(this.MainScript.GUIInspectorPanel.isOpened))
                    this.MainScript.GUIInspectorPanel.Slide();
                this.Hide(false);
                break;
            case "solutionuse":
                // Same as the No answer for this context: the popin closes and the modal stays.
                this.Hide(true);
                break;
            case "fromshop":
                this.Hide(true);
                break;
            case "screensmall":
                this.Hide(false);
                this.MainScript.GUIScreenFullScreenGo();
                break;
            default:
                this.Hide(false);
                break;
        }
    }
}
