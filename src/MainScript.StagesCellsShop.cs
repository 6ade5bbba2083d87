using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityScript.Lang;

public partial class MainScript : MonoBehaviour {

	#region Stages and levels

	/// <summary>
	/// Reads a stage's levels with the player's stats into aLevels, then runs the stage display
	/// (LevelLoadGenerator). An empty id plays stage "1". levelIndex -1 picks the first level never
	/// solved; force refills the inspector even for the stage it already shows.
	/// </summary>
	public void stageLoad (string stageId, int levelIndex, bool force) {
		int i;
		if (stageId == string.Empty) stageId = "1";
		aLevels = stageLevelsRead(stageId);
		// A new stage has no level loaded yet, so the display fills the inspector, which loads it.
		if (stageId != oStage.id) force = true;
		oStage.id = stageId;
		oStage.force = force;
		if (levelIndex == -1) {
			levelIndex = 0;
			for (i = aLevels.Length - 1; i >= 0; i--) {
				if (aLevels[i].myStatShots == 0) levelIndex = i;
			}
		}
		oStage.levelIndexNext = levelIndex;
		// oLevel is the level being started at once, and so is levelIndex when the display loads it
		// afresh: a swap still running reads the new aLevels with a valid index.
		if (force) oStage.levelIndex = levelIndex;
		if (aLevels.Length > 0) oLevel = aLevels[levelIndex];
		StartCoroutine(new LevelLoadGenerator(this).GetEnumerator());
	}

	/// <summary>
	/// Levels of stage "0" are the player's own (mylevels); the others come from swapswap.db. Each
	/// level gets its mystatlevels row, made here when missing, so that Level.myStatId reaches it.
	/// Outside stage "0" a level is locked while an earlier one was never solved.
	/// </summary>
	private Level[] stageLevelsRead (string stageId) {
		List<Level> levels = new List<Level>();
		Dictionary<string, Level> stats = new Dictionary<string, Level>();
		SqliteCommand command;
		SqliteDataReader reader;
		Level level;
		bool unsolvedBefore = false;
		if (stageId == "0") {
			command = SQLConnexionStats.CreateCommand();
			command.CommandText = "SELECT id,par,balls,grid,theme FROM mylevels WHERE accountid = @accountid ORDER BY id;";
			command.Parameters.AddWithValue("@accountid", oGamer.id);
		} else {
			command = SQLConnexionStages.CreateCommand();
			command.CommandText = "SELECT id,par,balls,grid,theme,solution,star1,star2,star3,animation,story FROM levels WHERE stage = @stage ORDER BY indx;";
			command.Parameters.AddWithValue("@stage", stageId);
		}
		reader = command.ExecuteReader();
		while (reader.Read()) {
			level = new Level();
			level.id = System.Convert.ToString(reader[0]);
			level.index = levels.Count;
			level.par = System.Convert.ToInt32(reader[1]);
			level.ballsDef = stageDefSplit(System.Convert.ToString(reader[2]), ':');
			level.itemsDef = System.Convert.ToString(reader[3]);
			level.theme = System.Convert.ToString(reader[4]);
			if (stageId != "0") {
				level.solutionDef = stageDefSplit(System.Convert.ToString(reader[5]), ';');
				level.star1 = System.Convert.ToInt32(reader[6]);
				level.star2 = System.Convert.ToInt32(reader[7]);
				level.star3 = System.Convert.ToInt32(reader[8]);
				level.animation = System.Convert.ToString(reader[9]);
				level.hasStory = System.Convert.ToInt32(reader[10]) == 1;
			}
			levels.Add(level);
			stats[level.id] = level;
		}
		reader.Close();
		command = SQLConnexionStats.CreateCommand();
		command.CommandText = "SELECT levelid,id,mystars,myscore,myshots,mynote FROM mystatlevels WHERE stage = @stage AND accountid = @accountid;";
		command.Parameters.AddWithValue("@stage", stageId);
		command.Parameters.AddWithValue("@accountid", oGamer.id);
		reader = command.ExecuteReader();
		while (reader.Read()) {
			if (stats.TryGetValue(reader.GetString(0), out level)) {
				level.myStatId = reader.GetInt64(1).ToString();
				level.myStatStars = reader.GetInt32(2);
				level.myStatScore = reader.GetInt32(3);
				level.myStatShots = reader.GetInt32(4);
				level.myNote = reader.GetInt32(5);
			}
		}
		reader.Close();
		foreach (Level each in levels) {
			if (each.myStatId == null) {
				command = SQLConnexionStats.CreateCommand();
				command.CommandText = "INSERT INTO mystatlevels (stage,levelid,accountid) VALUES (@stage,@levelid,@accountid); SELECT last_insert_rowid();";
				command.Parameters.AddWithValue("@stage", stageId);
				command.Parameters.AddWithValue("@levelid", each.id);
				command.Parameters.AddWithValue("@accountid", oGamer.id);
				each.myStatId = System.Convert.ToString(command.ExecuteScalar());
				each.myNote = -1;
			}
			each.locked = unsolvedBefore;
			if (stageId != "0" && each.myStatShots == 0) unsolvedBefore = true;
		}
		return levels.ToArray();
	}

	// "x,y:x,y" or "10;23" to one entry per item; an empty text gives no entry.
	private Array stageDefSplit (string text, char separator) {
		Array items = new Array();
		if (text != string.Empty) {
			foreach (string item in text.Split(separator)) items.Add(item);
		}
		return items;
	}

	/// <summary>
	/// Makes a level of the stage the current one and swaps it in: the drones collect the balls
	/// (LevelSwapGenerator), then levelSwap builds it. A level of another stage (the home demo)
	/// reads that stage first.
	/// </summary>
	public void levelLoad (string stageId, int levelIndex, int swappingIndex, string animation) {
		if (stageId != oStage.id) {
			aLevels = stageLevelsRead(stageId);
			oStage.id = stageId;
		}
		oStage.levelIndex = levelIndex;
		if (stageId == GUIInspectorPanel.StageId) oStage.selectedLevel = oStage.levelbuttons[levelIndex];
		oLevel = aLevels[levelIndex];
		oLevel.animation = animation;
		nSwappingIndex = swappingIndex;
		helpGamerSolution = string.Empty;
		StartCoroutine(new LevelSwapGenerator(swappingIndex, this).GetEnumerator());
	}

	/// <summary>
	/// Builds oLevel at once, as the story does with its own level.
	/// </summary>
	public void LevelInit () {
		nSwappingIndex++;
		StartCoroutine(levelSwap(nSwappingIndex, "direct"));
	}

	/// <summary>
	/// Loads a theme and gives every wall one of its textures and a new rotation.
	/// </summary>
	public void stageThemeApply (string theme) {
		int i;
		int rand;
		oTheme.load(theme);
		for (i = 0; i < Walls.Length; i++) {
			rand = Random.Range(0, 4);
			Walls[i].gameObject.transform.Find("Cube").gameObject.GetComponent<Renderer>().material.mainTexture = oTheme.textures[rand];
			Walls[i].texture = oTheme.textures[rand];
			Walls[i].rotation = Random.Range(2, 4);
		}
	}

	public void SetLightDirectional (Color color, Quaternion rotation, Color ambient) {
		LightDirectional.color = color;
		LightDirectional.transform.rotation = rotation;
		RenderSettings.ambientLight = ambient;
	}

	/// <summary>
	/// Shows the balls and drones in the look IsIndieMode asks for.
	/// </summary>
	public void SetLook () {
		int i;
		for (i = 0; i < aBalls.Length; i++) aBalls[i].SetLook();
		for (i = 0; i < aDrones.Length; i++) aDrones[i].setLook();
	}

	#endregion

	#region Cells

	/// <summary>
	/// A ball fell in a hole: the level is lost until an undo brings the ball back (UndoGo) or
	/// the level is refreshed (the popin's No).
	/// </summary>
	public void activateHole (int ball) {
		aBalls[ball].soundPlay("fall");
		// Recorded on the hole's cell, so the undo restores the ball and then reverses its move.
		UndoSaveStep(ball, string.Empty, false, false);
		bLevelIsLost = true;
		bAllowTouch = false;
		bBallIsMoving = false;
		PopinMessageSmall.Display("YESNO", "lostwrongorder", string.Empty, "Your ball fell in a hole!\nDo you want to keep playing this level with an undo?", 0);
	}

	/// <summary>
	/// Sends the ball from the teleporter at x,y to its target. No teleport (false) when the ball
	/// has just come out of a teleporter, or when another ball stands on the target.
	/// </summary>
	public bool activateTeleport (float x, float y, int ball) {
		int i;
		Wall wall = getItem((int)x, (int)y);
		int targetX = (int)wall.triggerdataX[0];
		int targetY = (int)wall.triggerdataY[0];
		UndoStep last = aUndoHistory.length > 0 ? aUndoHistory[aUndoHistory.length - 1] as UndoStep : null;
		if (last != null && last.bTeleport && last.nBall == ball) return false;
		for (i = 0; i < nBallsCount; i++) {
			if (i != ball && aBalls[i].gridx == targetX && aBalls[i].gridy == targetY) return false;
		}
		StartCoroutine(aBalls[ball].teleportTo(new Vector3(targetX, targetY, checkTargetPoint(targetX, targetY))));
		return true;
	}

	/// <summary>
	/// Slides every exit door to the node of the ball expected next.
	/// </summary>
	public void swapExits () {
		int i;
		for (i = 0; i < aLevelExits.Count; i++) {
			(aLevelExits[i].GetComponent("jsExit") as jsExit).moveTo(nBallsExited);
		}
	}

	#endregion

	#region Stocks, shop and screen

	/// <summary>
	/// StockUndoUpdate's twin for blueberries. A use the stock cannot pay is refused (false);
	/// otherwise the stock changes, is saved to the accounts row and logged, and true is returned.
	/// </summary>
	public virtual bool BlueberriesUpdate (int nCpt, bool submit) {
		if (oGamer.nStockBlueberries + nCpt < 0) return false;
		if (nCpt != 0) {
			oGamer.nStockBlueberries += nCpt;
			GUIBlueberriePanel.SetBlueberries(oGamer.nStockBlueberries);
			if (nCpt < 0) GUIBlueberriePanel.PlayAnimUse();
			SqliteCommand SQLCommand = SQLConnexionStats.CreateCommand();
			SQLCommand.CommandText = "UPDATE accounts SET stockblueberries = @stockblueberries WHERE localid = @localid;";
			SQLCommand.Parameters.AddWithValue("@stockblueberries", oGamer.nStockBlueberries);
			SQLCommand.Parameters.AddWithValue("@localid", oGamer.id);
			SQLCommand.ExecuteNonQuery();
			LocalLogStockUpdate("blueberries", nCpt.ToString());
			if (oGamer.FBid != string.Empty && submit) localLog.submit();
		}
		return true;
	}

	/// <summary>
	/// The shop is modal: it stays over the game until GUIShopPanelHide.
	/// </summary>
	public void GUIShopPanelDisplay () {
		GUIShopPanelB.gameObject.SetActive(true);
		(GUIShopPanelB.GetComponent("GUIAnim") as GUIAnim).MoveIn();
		GUIShopPanelB.isOpened = true;
		bIsModal = true;
		GUIModalPanel.SetActive(true);
	}

	/// <summary>
	/// keepModal leaves the modal panel up for a popin opened from the shop.
	/// </summary>
	public void GUIShopPanelHide (bool keepModal) {
		GUIShopPanelB.Hide();
		GUIShopPanelB.isOpened = false;
		if (!keepModal) {
			bIsModal = false;
			GUIModalPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the current level's challenge: the shots allowed for each star.
	/// </summary>
	public void GUIGamePopinChallengeClick () {
		PopinMessageSmall.Display("OK", string.Empty, string.Empty, "Challenge\n3 stars: " + oLevel.star3 + " shots\n2 stars: " + oLevel.star2 + " shots\n1 star: " + oLevel.star1 + " shots", 5);
	}

	public void GUIScreenFullScreenGo () {
		Screen.fullScreen = !Screen.fullScreen;
	}

	#endregion
}
