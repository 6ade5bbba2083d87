using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Boomlagoon.JSON;
using Mono.Data.Sqlite;

public partial class MainScript : MonoBehaviour
{
    #region ACCOUNT, DICTIONARY, LOG, WEB

    /// <summary>
    /// Loads the dictionary of a locale from StreamingAssets/dico.json into DICO. null asks for the
    /// default one: the system language, or English when it is not known.
    /// </summary>
    public virtual void DICO_Init(string locale)
    {
        if (locale == null)
            locale = systemLanguage;
        if (locale == string.Empty)
            locale = "English";
        DICO = JSONObject.Parse(ReadFile(Application.streamingAssetsPath + "/dico.json")).GetObject(locale);
    }

    /// <summary>
    /// Gives a new player a local id and keeps it in gamer.txt, where the next start reads it.
    /// </summary>
    public virtual void localIdCreate()
    {
        string sFile;
        if (Application.isEditor)
            sFile = Application.dataPath + "/_AppDataPath/gamer.txt";
        else
            sFile = Application.persistentDataPath + "/gamer.txt";
        oGamer.id = Guid.NewGuid().ToString("N");
        WriteFile(sFile, oGamer.id);
    }

    /// <summary>
    /// Logs a stock change. The log keeps, per stock, the sum of the changes since the last submit.
    /// </summary>
    public virtual void LocalLogStockUpdate(string sStock, string sCount)
    {
        int nTotal = int.Parse(sCount);
        foreach (KeyValuePair<string, JSONValue> entry in oGamer.log)
            if (entry.Key == sStock)
                nTotal += int.Parse(oGamer.log.GetString(sStock));
        localLogEntrySet(sStock, nTotal.ToString());
    }

    /// <summary>
    /// Logs a level's new stats (keys t stars, s score, h shots, si stage id, li level index) as
    /// "stars,score,shots" under score_stage_level; a later solve of the level replaces it.
    /// </summary>
    public virtual void LocalLogScoreUpdate(JSONObject oScore)
    {
        localLogEntrySet("score_" + oScore.GetString("si") + "_" + oScore.GetString("li"), oScore.GetString("t") + "," + oScore.GetString("s") + "," + oScore.GetString("h"));
    }

    /// <summary>
    /// Logs the player's rating of a level under note_stage_level.
    /// </summary>
    public virtual void localLogNoteUpdate(string sStageId, int nLevelIndex, int nNote)
    {
        localLogEntrySet("note_" + sStageId + "_" + nLevelIndex, nNote.ToString());
    }

    // Sets (adds or replaces) one entry of the log and writes the log through LocalLog.
    void localLogEntrySet(string sKey, string sValue)
    {
        oGamer.log.Add(sKey, sValue);
        localLog.update(oGamer.log.ToString());
    }

    /// <summary>
    /// Applies what the server sends back after a log submit: the stocks it keeps for the account
    /// ("stockundo", "stockblueberries", as the accounts columns) replace the local ones and are
    /// saved in the accounts row.
    /// </summary>
    public virtual void localLogObjectParse(JSONObject oLog)
    {
        foreach (KeyValuePair<string, JSONValue> entry in oLog)
        {
            if (entry.Key == "stockundo")
                oGamer.nStockUndo = int.Parse(oLog.GetString(entry.Key));
            else if (entry.Key == "stockblueberries")
                oGamer.nStockBlueberries = int.Parse(oLog.GetString(entry.Key));
        }
        GUIGamePanel.SetUndo(oGamer.nStockUndo);
        GUIBlueberriePanel.SetBlueberries(oGamer.nStockBlueberries);
        SqliteCommand SQLCommand = SQLConnexionStats.CreateCommand();
        SQLCommand.CommandText = "UPDATE accounts SET stockundo = @stockundo,stockblueberries = @stockblueberries WHERE localid = @localid;";
        SQLCommand.Parameters.AddWithValue("@stockundo", oGamer.nStockUndo);
        SQLCommand.Parameters.AddWithValue("@stockblueberries", oGamer.nStockBlueberries);
        SQLCommand.Parameters.AddWithValue("@localid", oGamer.id);
        SQLCommand.ExecuteNonQuery();
    }

    /// <summary>
    /// Queues a post; WebPostSubmit sends the queue in order, so it is started only when the queue
    /// was empty. The callback is a method name found by SendMessage: "localLog.submit_Callback"
    /// becomes localLog_submit_Callback.
    /// </summary>
    public virtual void WebPostQueue(string sUrl, JSONObject oJson, string sCallback, bool bModal)
    {
        var post = new WebPost();
        post.url = sUrl;
        post.jsonObject = oJson;
        post.callback = sCallback.Replace(".", "_");
        WebPosts.Add(post);
        if (WebPosts.Count == 1)
            SendMessage("WebPostSubmit");
    }

    public void localLog_submit_Callback(string jsonString)
    {
        localLog.submit_Callback(jsonString);
    }

    /// <summary>
    /// Waits until the request is done or the timeout (seconds) has passed.
    /// </summary>
    public IEnumerator WaitForWWW(WWW www, float timeout)
    {
        float fStart = Time.time;
        while (!www.isDone && Time.time - fStart < timeout)
            yield return null;
    }

    /// <summary>
    /// The MD5 of the string's UTF-8 bytes, as 32 lowercase hex digits.
    /// </summary>
    public static string Md5(string strToEncrypt)
    {
        byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        var hashString = new StringBuilder();
        foreach (byte b in hashBytes)
            hashString.Append(b.ToString("x2"));
        return hashString.ToString();
    }

    /// <summary>
    /// Entering the stages with a linked social id restores that account: its row, its cached
    /// picture and the FB panel (GamerFbIdFix without the account list).
    /// </summary>
    public virtual void WebAccountInit()
    {
        StartCoroutine(new GamerFbIdFix(true, this).GetEnumerator());
    }

    #endregion
}
