/*
 * Looks up and keeps the MainScript component on the same GameObject.
 */
using UnityEngine;
public class Controls : MonoBehaviour
{
    public MainScript MainScript;

    public virtual void Awake()
    {
        MainScript = (MainScript)GetComponent("MainScript");
    }
}
