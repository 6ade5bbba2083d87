// Stands in for the camera image-effect assets (CC_FastVignette, CC_Grayscale, CC_HueSaturationValue, AmplifyColorEffect): components with nothing to draw.
using UnityEngine;

public class CC_FastVignette : MonoBehaviour { }

public class CC_Grayscale : MonoBehaviour { }

public class CC_HueSaturationValue : MonoBehaviour { }

public class AmplifyColorEffect : MonoBehaviour
{
    public float BlendAmount;
}
