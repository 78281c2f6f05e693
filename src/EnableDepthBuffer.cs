/*
 * At start, when enable is set, adds depth-texture generation to the required camera while keeping
 * any modes already set.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableDepthBuffer : MonoBehaviour {
	
	public bool enable = true;
	
	void Start () {
        Set();
	}

    private void Set() {
        if (enable) {
            GetComponent<Camera>().depthTextureMode |= DepthTextureMode.Depth;
        }
    }
}
