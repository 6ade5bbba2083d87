using UnityScript.Lang;

/// <summary>
/// A snapshot of the swap fields of the wall at x, y, taken before a switch changes it.
/// </summary>
[System.Serializable]
public class UndoStepSwapItem
{
	public int x;
	public int y;
	public string trigger;
	public Array triggerdataX;
	public Array triggerdataY;
	public int nSwapMode;
	public int nSwapPhase;
	public int nActualState;
	public int state;
	public int stateTarget;
	public int nNextState;
}
