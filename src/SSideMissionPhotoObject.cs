/*
 * Makes a scene object photographable for side missions. It builds one PHOTO_OBJECT mission part
 * from its configured name and, on each OnTakePhoto event, asks the photo manager to test its
 * visibility.
 */
using UnityEngine;

public class SSideMissionPhotoObject : MonoBehaviour {

    SSideMissionPart mission_part;

    [SerializeField]
    private string photographable_object_name = string.Empty;

    void Start () 
	{
        mission_part = new SSideMissionPart(MISSION_TYPES.PHOTO_OBJECT, photographable_object_name);
        // Relies on the manager having registered itself in its Awake before this Start runs.
        Singleton.Instance.SideMissionPhotoManager.OnTakePhoto.AddListener(OnPhotoTaken);
	}

    private SSideMissionPart GetPhotographableObject()
    {
        return mission_part;
    }

    private void OnPhotoTaken()
    {
        Singleton.Instance.SideMissionPhotoManager.UpdateObjectsInsideScreenSpace(mission_part, gameObject);
    }
}
