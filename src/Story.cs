[System.Serializable]
public partial class Story : UnityEngine.MonoBehaviour
{
    public virtual void Start()
    {
    }

    /// <summary>
    /// Left empty, so the component adds no per-frame behaviour.
    /// </summary>
    public virtual void Update()
    {
    }
}
