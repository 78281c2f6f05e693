/*
 * Drives one answer entry: Select and UnSelect toggle its arrow image and the Animator's Selected
 * flag. AnimFinalSelection fires the FinalAnim trigger and, 0.3 s later, has the owning manager
 * send the chosen answer and hide the list.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class SAnswerLogic : MonoBehaviour
{
    [SerializeField]
    Image arrow_img;
    RectTransform rect_trans;

    SPrototypeAnswersManager answer_manager;

    void Awake()
    {
        rect_trans =GetComponent<RectTransform>();
        // Every entry starts unselected.
        UnSelect();

    }

    public void SetAnswersManager(SPrototypeAnswersManager _answers_manager)
    {
        answer_manager = _answers_manager;
    }

    public void Select()
    {
        arrow_img.enabled = true;
        GetComponent<Animator>().SetBool("Selected",true);

    }
    public void UnSelect()
    {
        arrow_img.enabled = false;
        GetComponent<Animator>().SetBool("Selected", false);
        GetComponent<Animator>().ResetTrigger("FinalAnim");
    }
    public void AnimFinalSelection()
    {
        // Clearing a pending trigger first keeps repeated confirms from stacking.
        GetComponent<Animator>().ResetTrigger("FinalAnim");
        GetComponent<Animator>().SetTrigger("FinalAnim");
        // Invoked by method name, and it needs SetAnswersManager to have run first.
        Invoke("HideAnswers", 0.3f);
    }

    void HideAnswers()
    {
        answer_manager.SendAnswerToObject();
        answer_manager.HideAnswers();
    }
}
