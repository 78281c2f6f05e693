using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI that appears when we are in the hub in the branch part.
/// </summary>
public class SUIBranchMainMenu : MonoBehaviour {

    [SerializeField]
    GameObject branch_question_container;
    [SerializeField]
    GameObject branch_question_canvas;

    // Use this for initialization
    void Awake () {
	}

    /// <summary>
    /// The question canvas starts hidden and fully transparent, so whatever shows it later also has
    /// to raise the container's alpha back from zero.
    /// </summary>
    void Start()
    {
        branch_question_container.GetComponent<CanvasGroup>().alpha = 0;
        branch_question_canvas.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
	}

}
