using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour {
    
    // A simple script for toggling between camera rigs in the scene.
    // It just activates or deactivates objects in an array, setting
    // just one active at any time.
    // A Text component displays the name of whichever object is active
    // (this name can be set in the inspector).
    
    
    public GameObject[] objects;        // An array of objects (Camera control rigs) to cycle through.
    public Text text;                   // Text component for displaying the name of the current object.
    
    
    private int m_CurrentActiveObject;  // The index number of the current active object.
    
    
    private void OnEnable()
    {
        // The index starts at 0, so objects must be non-empty and text assigned.
        text.text = objects[m_CurrentActiveObject].name;

    }
    
    public void NextCamera()
    {
        // Wraps to 0 after the last rig; with 3 rigs, index 2 goes to 0.
        int nextactiveobject = m_CurrentActiveObject + 1 < objects.Length ? m_CurrentActiveObject + 1 : 0;

        // Only the chosen rig stays active; OnEnable shows a name but switches nothing.
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == nextactiveobject);
        }

        m_CurrentActiveObject = nextactiveobject;
        text.text = objects[m_CurrentActiveObject].name;

    }
}
