// Stands in for the gesture asset's IT_Gesture events and their DragInfo/PinchInfo.
using UnityEngine;

public class IT_Gesture : MonoBehaviour
{
    public delegate void DraggingHandler(DragInfo dragInfo);

    public delegate void PinchHandler(PinchInfo pinchInfo);

    public static event DraggingHandler onDraggingE;

    public static event PinchHandler onPinchE;

    // host: raises a drag (delta in screen pixels) to the onDraggingE listeners
    public static void Dragging(DragInfo dragInfo) => onDraggingE?.Invoke(dragInfo);

    // host: raises a pinch (magnitude: the change of the fingers' distance in pixels) to the onPinchE listeners
    public static void Pinch(PinchInfo pinchInfo) => onPinchE?.Invoke(pinchInfo);
}

public class DragInfo
{
    public Vector2 delta;
}

public class PinchInfo
{
    public float magnitude;
}
