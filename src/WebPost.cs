using System;
using Boomlagoon.JSON;

/// <summary>
/// A queued post to the game's server; callback names the method that gets the reply.
/// </summary>
[Serializable]
public class WebPost
{
	public string url;
	public JSONObject jsonObject;
	public string callback;
}
