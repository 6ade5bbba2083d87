[System.Serializable]
public partial class SocialAPI : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Set only on success and never reset to false here.
    /// </summary>
    public bool isAuthenticated; // Is Authentication OK ?

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Authentication_CallBack(object success)
    {
        // The Boo runtime converts the boxed argument to a boolean, so a boxed true counts as
        // success.
        if (Boo.Lang.Runtime.RuntimeServices.ToBool(success))
        {
            this.isAuthenticated = true;
            UnityEngine.Debug.Log("Authentication successful");
            // Logs the name, id and underage flag of the signed-in local user.
            UnityEngine.Debug.Log("Username: " + UnityEngine.Social.localUser.userName + "\nUser ID: " + UnityEngine.Social.localUser.id + "\nIsUnderage: " + UnityEngine.Social.localUser.underage);
        }
        else
        {
            UnityEngine.Debug.Log("Authentication failed");
        }
    }
}
