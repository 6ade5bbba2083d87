[System.Serializable]
public partial class Music : UnityEngine.MonoBehaviour
{
    private MainScript MainScript;

    private UnityEngine.AudioSource music; //AudioSource for music
    public virtual void Awake()
    {
        // Expects a MainScript component on the main camera.
        this.MainScript = (MainScript)UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().GetComponent("MainScript");
        // Needs an AudioSource on the same GameObject.
        this.music = this.GetComponent<UnityEngine.AudioSource>();
    }

    /// <summary>
    /// Must be run with StartCoroutine; it does nothing if music is already playing.
    /// </summary>
    public virtual System.Collections.IEnumerator Play(float volume)
    {
        if (!(this.music.isPlaying))
        {
            // If music is stopped or paused then start (again) with a fade-in
            this.music.volume = 0f;
            this.music.Play();
            float t = 0;
            while (t < volume)
            {
                // Volume rises by one unit per second, so a target of 0.5 takes about half a
                // second, and the last step can overshoot it slightly.
                t += UnityEngine.Time.deltaTime;

                this.music.volume = t;
                yield return null;
            }
        }
    }

    public virtual System.Collections.IEnumerator Pause()
    {
        if (this.music.isPlaying)
        {
            // Fades out from the current volume at one unit per second; the final step may go
            // below zero, which the AudioSource clamps.
            float t = this.music.volume;
            while (t > 0)
            {
                t -= UnityEngine.Time.deltaTime;

                this.music.volume = t;
                yield return null;
            }

            // Pause keeps the playback position, unlike Stop.
            this.music.Pause();
        }
    }

    public virtual System.Collections.IEnumerator Stop()
    {
        if (this.music.isPlaying)
        {
            float t = this.music.volume;
            while (t > 0)
            {
                t -= UnityEngine.Time.deltaTime;

                this.music.volume = t;
                yield return null;
            }

            this.music.Stop();
        }
    }

    public virtual void SetVolume(int v)
    {
        // The int argument means only 0 and 1 set distinct levels.
        this.music.volume = v;
    }

    public virtual bool isPlaying()
    {
        return this.music.isPlaying;
    }
}
