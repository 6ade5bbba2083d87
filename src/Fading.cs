/*
 * Draws fadeOutTexture over the whole screen, tinted black, at a changing alpha. Fade sets the
 * direction (1 toward opaque, -1 toward clear) and returns fadeSpeed. OnGUI then steps alpha until
 * it reaches that end and stops.
 */
using UnityEngine;
public class Fading : MonoBehaviour
{
    public Texture2D fadeOutTexture;
    public float fadeSpeed;
    public int drawDepth;
    private float alpha;
    private int fadeDir;
    public Fading()
    {
        fadeSpeed = 5f;
        drawDepth = -1000;
    }

    public virtual void OnGUI()
    {
        if (fadeDir != 0)
        {
            // Each GUI call adds deltaTime/fadeSpeed, so 0.02 s at speed 5 adds 0.004.
            alpha += Mathf.Clamp01(Time.deltaTime / fadeSpeed) * fadeDir;
            if (!(alpha > 0f) && fadeDir == -1)
            {
                fadeDir = 0;
                alpha = 0f;
            }

            if (!(alpha < 1f) && fadeDir == 1)
            {
                fadeDir = 0;
                alpha = 1f;
            }

            GUI.depth = drawDepth;
        }

        if (!(alpha <= 0f))
        {
            GUI.color = new Color(0f, 0f, 0f, alpha);
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), fadeOutTexture);
        }
    }

    public virtual float Fade(int direction)
    {
        fadeDir = direction;
        return fadeSpeed;
    }
}
