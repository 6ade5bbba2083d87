using UnityScript.Lang;

/// <summary>
/// One level of a stage, as the stage loader reads it from the levels table and the player's
/// mystatlevels row.
/// </summary>
[System.Serializable]
public class Level
{
	public string id;
	public int index;
	public int par;
	public int star1;
	public int star2;
	public int star3;
	public string theme;
	public string animation;
	public bool hasStory;
	public bool locked;
	public int myNote;
	public string myStatId;
	public int myStatScore;
	public int myStatShots;
	public int myStatStars;
	// Ball origins, one "x,y" string per ball.
	public Array ballsDef;
	// Stored solution, one "<ball><direction>" move per entry; empty when none is stored.
	public Array solutionDef;
	// The grid text: one record per wall, joined with ";".
	public string itemsDef;

	public Level()
	{
		id = string.Empty;
		theme = string.Empty;
		animation = string.Empty;
		itemsDef = string.Empty;
		ballsDef = new Array();
		solutionDef = new Array();
	}
}
