/*
 * Shows or hides one of two serialized zigurat transforms: DIRECTIONS.UP selects the top one, and
 * any other direction selects the bottom one. Start and Update do nothing.
 */
using UnityEngine;

public class SLighthouseTile : MonoBehaviour
{
    [SerializeField]
    private Transform zigurat_top;
    [SerializeField]
    private Transform zigurat_bottom;

    // Use this for initialization
    void Start ()
    {

    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public void ShowZigurat(DIRECTIONS _dir_show, bool _value)
    {
        Transform new_zigurat;
        if (_dir_show == DIRECTIONS.UP)
        {
            new_zigurat = zigurat_top;
        }
        else
        {
            new_zigurat = zigurat_bottom;
        }

        new_zigurat.gameObject.SetActive(_value);
    }
}
