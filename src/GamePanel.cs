/*
 * The in-game HUD. It shows or hides the bar, gauge and quit button with GUIAnim animations, and
 * in speed-run mode it starts or stops the speed-run timer. _isVisible starts true, so Show does
 * nothing until Hide has run, and each method acts only on a real change of visibility.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class GamePanel : MonoBehaviour
{
    private MainScript MainScript;

    public GUIAnim Bar;

    public BlueberriePanel BlueberriePanel;

    private bool _isVisible;

    public GaugePanel GaugePanel;

    public TextMeshProUGUI UndoCountLabel;

    public TextMeshProUGUI BlueberriesCountLabel;

    public GUIAnim BtQuit;

    public STK_Timer SpeedRunTimer;

    public int startHash;

    public GamePanel()
    {
        _isVisible = true;
        // Animator hash of "Start", computed once in the constructor.
        startHash = Animator.StringToHash("Start");
    }

    public virtual void Awake()
    {
        MainScript = (MainScript)Camera.main.GetComponent<Camera>().GetComponent("MainScript");
    }

    public virtual void Show()
    {
        if (!_isVisible)
        {
            Bar.gameObject.SetActive(value: true);
            Bar.MoveIn();
            BtQuit.MoveIn();
            GaugePanel.Show();
            if (MainScript.IsSpeedRunMode == true)
            {
                SpeedRunTimer.gameObject.SetActive(value: true);
                SpeedRunTimer.StartTimer();
            }
            _isVisible = true;
        }
    }

    public virtual void Hide()
    {
        // Hide can be called before Awake has run; in that case Awake is called here to fetch
        // MainScript.
        if (MainScript == null)
        {
            Awake();
        }
        if (_isVisible == true)
        {
            if (Bar != null)
            {
                Bar.MoveOut();
            }
            GaugePanel.Hide();
            BtQuit.MoveOut();
            if (MainScript.IsSpeedRunMode == true)
            {
                SpeedRunTimer.StopTimer();
            }
            // StopTimer runs only in speed-run mode, but the timer object is deactivated in either
            // case.
            SpeedRunTimer.gameObject.SetActive(value: false);
            _isVisible = false;
        }
    }

    public virtual bool IsVisible()
    {
        return _isVisible;
    }

    public virtual void SetUndo(int nUndos)
    {
        Debug.Log(">>>>>> SetUndo : " + nUndos);
        // Shows the undo count as plain digits, for example 3 becomes "3".
        UndoCountLabel.text = nUndos.ToString();
    }

    public virtual void BtQuit_Show()
    {
        BtQuit.gameObject.SetActive(value: true);
        BtQuit.MoveIn();
    }

    public virtual void BtQuit_Hide()
    {
        BtQuit.MoveOut();
    }

    public virtual void BtQuit_Click()
    {
        MainScript.GUICloseMode();
    }
}
