using UnityEngine;

namespace UnityStandardAssets.SceneUtils {
    public class PlaceTargetWithMouse : MonoBehaviour {
        public GameObject	setTargetOn;
        public float		surfaceOffset = 1.5f;
        
        
        // Update is called once per frame
        void Update () {
            // Make a ray from the mouse cursor position
            if (!Input.GetMouseButtonDown (0))
                return;
            Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
            RaycastHit hit;
            // Cast the ray and set target at the hit point
            if (!Physics.Raycast (ray, out hit))
                return;
            // The target is lifted along the hit normal, so it sits surfaceOffset units off the
            // surface.
            transform.position = hit.point + hit.normal * surfaceOffset;
            // SendMessage needs a SetTarget receiver on that object, otherwise Unity logs an
            // error.
            if (setTargetOn != null)
                setTargetOn.SendMessage ("SetTarget", transform);
            
        }
    }
}
