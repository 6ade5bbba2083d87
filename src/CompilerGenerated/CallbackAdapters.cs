/*
 * Wraps the project's own handler delegates in the delegate types that DOTween, the Facebook SDK
 * and IT_Gesture expect. Each adapter class holds one handler, and its Invoke forwards the call
 * and any result or drag argument unchanged. The static Adapt method builds an adapter and returns
 * a library delegate bound to that adapter's Invoke, so the adapter lives as long as the delegate
 * is referenced. The adapters keep no other state and do no conversion.
 */
namespace CompilerGenerated
{
    [System.Serializable]
    internal sealed class TweenCallbackAdapter
    {
        /// <summary>
        /// Stored as given; a null here only fails later, when Invoke is called.
        /// </summary>
        ActionHandler Handler;

        public TweenCallbackAdapter(ActionHandler from)
        {
            Handler = from;
        }

        public void Invoke()
        {
            Handler.Invoke();
        }

        public static DG.Tweening.TweenCallback Adapt(ActionHandler from)
        {
            // The returned delegate holds the new adapter as its target, which keeps the handler
            // reachable.
            return new DG.Tweening.TweenCallback(new TweenCallbackAdapter(from).Invoke);
        }
    }

    [System.Serializable]
    internal sealed class LoginCallbackAdapter
    {
        ResultHandler Handler;

        public LoginCallbackAdapter(ResultHandler from)
        {
            Handler = from;
        }

        public void Invoke(Facebook.Unity.ILoginResult result)
        {
            Handler.Invoke(result);
        }

        /// <summary>
        /// Same forwarding pattern as the tween adapter, but it passes the login result through.
        /// </summary>
        public static Facebook.Unity.FacebookDelegate<Facebook.Unity.ILoginResult> Adapt(ResultHandler from)
        {
            return new Facebook.Unity.FacebookDelegate<Facebook.Unity.ILoginResult>(new LoginCallbackAdapter(from).Invoke);
        }
    }

    [System.Serializable]
    internal sealed class GraphCallbackAdapter
    {
        ResultHandler Handler;

        public GraphCallbackAdapter(ResultHandler from)
        {
            Handler = from;
        }

        public void Invoke(Facebook.Unity.IGraphResult result)
        {
            Handler.Invoke(result);
        }

        public static Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult> Adapt(ResultHandler from)
        {
            return new Facebook.Unity.FacebookDelegate<Facebook.Unity.IGraphResult>(new GraphCallbackAdapter(from).Invoke);
        }
    }

    [System.Serializable]
    internal sealed class DraggingHandlerAdapter
    {
        DragHandler Handler;

        public DraggingHandlerAdapter(DragHandler from)
        {
            Handler = from;
        }

        public void Invoke(DragInfo info)
        {
            Handler.Invoke(info);
        }

        /// <summary>
        /// Each call makes a new adapter, so adapting one handler twice gives two unequal
        /// delegates, and unsubscribing with a fresh Adapt result will not match.
        /// </summary>
        public static IT_Gesture.DraggingHandler Adapt(DragHandler from)
        {
            return new IT_Gesture.DraggingHandler(new DraggingHandlerAdapter(from).Invoke);
        }
    }
}
