using System;

/// <summary>
/// The stage being played: its levels' count, the selected level and the inspector's level
/// buttons.
/// </summary>
[Serializable]
public class Stage
{
	public string id;
	public string theme;
	public int count;
	public bool force;
	public int levelIndex;
	public int levelIndexNext;
	public BtLevel[] levelbuttons;
	public BtLevel selectedLevel;
	public BtLevel selectedPrevious;

	public Stage()
	{
		id = string.Empty;
		theme = string.Empty;
	}
}
