/*
 * Keeps a per-player log as an AES-encrypted JSON file named after the player's id, kept under
 * _AppDataPath in the editor and in persistent data otherwise. create and update write the file,
 * and getContent reads it back. submit posts a non-empty log to the backend. On an error-free
 * reply, submit_Callback passes the returned log to MainScript and resets the file to an empty
 * object. Each method resolves the path first, which also caches MainScript from the main camera.
 */
using UnityEngine;
using System.IO;

using Common.Cryptography;

using Boomlagoon.JSON;

public class LocalLog {

	MainScript MainScript;

	public LocalLog() { }

	string _getPath() {

		if(MainScript == null) MainScript = Camera.main.GetComponent<MainScript>();

		string filePath = null;

		if(Application.isEditor) {

			filePath = Application.dataPath;
			filePath += "/_AppDataPath" + "/log" + MainScript.oGamer.id + ".txt";

		}else
			filePath = Application.persistentDataPath + "/log" + MainScript.oGamer.id + ".txt";

		return filePath;
	}

	public virtual void create() {

		var filePath = _getPath();

		File.WriteAllText( filePath, AES.Encrypt( "{}" ));

		MainScript.oGamer.log = new JSONObject();
	}

	public virtual void update(string logString) {

		var filePath = _getPath();

		// An empty string also clears the in-memory log, so the file and memory both hold an empty
		// object.
		if(logString == string.Empty) {
			logString = "{}";
			MainScript.oGamer.log = new Boomlagoon.JSON.JSONObject();
		}

		logString = AES.Encrypt( logString );
		File.WriteAllText( filePath, logString );
	}

	public virtual string getContent() {

		var filePath = _getPath();

		string file;
		if(!File.Exists( filePath ))
			file = "{}";
		else {

			file = File.ReadAllText( filePath );

			if(file == string.Empty)
				file = "{}";
			else if(file.Substring( 0, 1 ) != "{")
				file = AES.Decrypt(file);
		}

		return file;
	}

	public virtual void submit() {

		Debug.Log("LocalLogSubmit");
		// This is called only to cache MainScript before it is used below.
		_getPath();
		var jsonObj = new JSONObject();

		string localLogString = null;
		if(MainScript.oGamer.FBid != string.Empty) {

			localLogString = getContent();

			if(localLogString != "{}") {

				jsonObj.Add("log", WWW.EscapeURL( localLogString ) );

				jsonObj.Add("g", MainScript.oGamer.FBid);
				jsonObj.Add("d", MainScript.oGamer.id);

				MainScript.WebPostQueue(MainScript.backendProtocol + "://" + MainScript.backendDomainCloud + "/logSubmit.php", jsonObj, "localLog.submit_Callback", false);
			}
		}
	}

	public virtual void submit_Callback(string jsonString) {

		JSONObject jsonObj = null;
		string jsonErr = string.Empty;

		if(jsonString != string.Empty) {
			jsonObj = JSONObject.Parse( jsonString );
			jsonErr = jsonObj.GetString("e");

			// An empty "e" value marks success.
			if(jsonErr == string.Empty) {

				MainScript.localLogObjectParse( jsonObj.GetObject("log") );
				Debug.Log("LocalLogSubmit_Callback : Ok");
				update(string.Empty);
			}
		}
	}
}
