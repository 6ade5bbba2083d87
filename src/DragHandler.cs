/// <summary>
/// A drag handler that reports whether it used the drag, adapted to IT_Gesture's drag event by
/// DraggingHandlerAdapter.
/// </summary>
public delegate bool DragHandler(DragInfo info);
