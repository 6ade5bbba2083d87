/// <summary>
/// A parameterless callback, adapted to a tween's completion callback by TweenCallbackAdapter.
/// </summary>
public delegate void ActionHandler();
