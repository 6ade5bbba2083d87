// Stands in for the small scene assets the game drives: JellyMesh, ScrollToSelected, STK_Timer.
using UnityEngine;

public class JellyMesh : MonoBehaviour
{
    public void SetPosition(Vector3 position, bool resetVelocity) => transform.position = position;
}

public class ScrollToSelected : MonoBehaviour
{
    public GameObject selected;
}

public class STK_Timer : MonoBehaviour
{
    public void StartTimer() { }

    public void StopTimer() { }
}
