using System;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// A player's account: local id, social profile, stocks, volumes, locale and activity log.
/// </summary>
[Serializable]
public class Gamer
{
	public string id;
	public string dateInit;
	public string connectingState;
	public string FBid;
	public string FBName;
	public string FBFirstname;
	public string FBLocale;
	public string FBBirthday;
	public Texture2D FBPicture;
	public bool isFBConnected => connectingState == "connected";
	public string locale;
	public float musicVolume;
	public float sfxVolume;
	public int nStockUndo;
	public int nStockBlueberries;
	public int nStockSolutions;
	public JSONObject log;
	public int nWorldXId;
	public int nStepId;
	public bool hasSeenThemMovies;
	// Keyed "world-step"; the entry of the current step exists from the start.
	public Dictionary<string, GamerProgress> oProgress;

	public Gamer()
	{
		id = string.Empty;
		// An empty FBid means no linked social account.
		FBid = string.Empty;
		oProgress = new Dictionary<string, GamerProgress>();
		oProgress[nWorldXId + "-" + nStepId] = new GamerProgress();
	}
}
