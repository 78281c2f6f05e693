using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows two page numbers as text.
/// </summary>
public class SPageNumbers : MonoBehaviour {

    public Text first_number;
    public Text second_number;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void RefreshPageNumbers(int _first, int _second)
    {
        first_number.text = _first.ToString();
        second_number.text = _second.ToString();

    }
}
