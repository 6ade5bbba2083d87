using System;

/// <summary>
/// The player's progress at one step of a world; movies tells whether its story was seen.
/// </summary>
[Serializable]
public class GamerProgress
{
	public bool movies;
}
