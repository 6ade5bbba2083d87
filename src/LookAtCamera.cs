using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	// Update is called once per frame
	public void Update () {
		// Copying the camera's rotation instead of pointing at its position keeps every billboard
		// parallel to the view plane.
		transform.rotation = Camera.main.transform.rotation;
	}
}
