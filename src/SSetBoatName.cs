/*
 * Holds a boat name typed into a UI text field and registers itself in Singleton as BoatName. The
 * object survives scene loads until the name is read.
 */
using UnityEngine;
using UnityEngine.UI;

public class SSetBoatName : MonoBehaviour {
    [SerializeField]
    private Text boat_name_field_text = null;

    private string boat_name = string.Empty;

    void Awake() {
        Singleton.Instance.BoatName = this;
    }

    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetNameOnBoat() {
        // If the field reference is missing, the previously stored name is left untouched.
        if (boat_name_field_text == null) { return; }

        if (boat_name_field_text.text == string.Empty || string.IsNullOrEmpty(boat_name_field_text.text)) {
            boat_name = string.Empty;
        }else {
            boat_name = boat_name_field_text.text;
        }        
    }

    public string GetBoatname() {
        // Destroy is deferred to the end of the frame, so the name is still returned. Reading it
        // once removes this holder.
        Destroy(this.gameObject);
        return boat_name;
    }
}
