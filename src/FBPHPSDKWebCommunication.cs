[System.Serializable]
public partial class FBPHPSDKWebCommunication : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Shows the downloaded profile photo, resized to its native pixel size.
    /// </summary>
    public UnityEngine.GUITexture m_guiTexture;
    public UnityEngine.GUIText m_guiText;

    public virtual void Start()
    {
        // Runs a JavaScript function in the hosting web page.
        UnityEngine.Application.ExternalCall("RequestFacebookProfile");
    }

    public virtual void SetFacebookProfileName(string a_username)
    {
        this.m_guiText.text = a_username;
    }

    public virtual System.Collections.IEnumerator SetFacebookProfilePhoto(string a_photoUrl)
    {
        UnityEngine.WWW www = new UnityEngine.WWW(a_photoUrl);
        // Suspends the coroutine until the download finishes or fails.
        yield return www;

        if (www.error != null)
        {
            UnityEngine.Debug.Log(www.error);
        }
        else
        {
            UnityEngine.Texture2D newTextureFromWeb = www.texture;
            m_guiTexture.texture = newTextureFromWeb;
            // Anchors the image at the inset origin with the texture's own width and height.
            m_guiTexture.pixelInset = new UnityEngine.Rect(0, 0, newTextureFromWeb.width, newTextureFromWeb.height);
        }
    }

    public virtual void OnGUI()
    {
        // A 128 by 24 button centred horizontally and placed at half screen height, e.g. on an 800
        // pixel wide screen its left edge is at 336.
        if (UnityEngine.GUI.Button(new UnityEngine.Rect(UnityEngine.Screen.width * 0.5f - 64, UnityEngine.Screen.height * 0.5f, 128, 24), "Post sth to my wall!"))
            this.StartCoroutine(this.PublishToWall());
    }

    public virtual System.Collections.IEnumerator PublishToWall()
    {
        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        string url = "http://studio.example/facebook/unity3dexample/publishtowall.php";
        form.AddField("description", "PLACE DESCRIPTION HERE");
        form.AddField("msg", "PLACE MESSAGE HERE");
        UnityEngine.WWW www = new UnityEngine.WWW(url, form);
        yield return www;

        if (www.error != null)
            UnityEngine.Debug.Log(www.error);

        // Logged whether or not the request reported an error.
        UnityEngine.Debug.Log("FaceBook Publish");
    }
}
