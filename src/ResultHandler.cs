/// <summary>
/// A social SDK result callback, adapted by LoginCallbackAdapter and GraphCallbackAdapter.
/// </summary>
public delegate void ResultHandler(Facebook.Unity.IResult result);
