using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component añadido a los elementos que queremos se les muestre por primera vez un banner de explicación.
/// </summary>
public class SFirstTimeUseTutorial : MonoBehaviour
{
    [SerializeField]
    private string subkey;

    /// <summary>
    /// Indica el tipo de evento sobre los UITutorialText.
    /// </summary>
    public TUTORIALTYPE tutorial_text_type = new TUTORIALTYPE();

    public List<string> text_list = new List<string>();

    public List<SUITutorialText.BUTTONTYPE> type_list = new List<SUITutorialText.BUTTONTYPE>();

    public List<string> input_name_list = new List<string>();

    /// <summary>
    /// Informacion que decide si el tutorial tiene o no que ser lanzado
    /// </summary>
    public bool CanLaunchTutorial { get; set; }

    /// <summary>
    /// Método de lanza el tutorial.
    /// </summary>
    public void DoTutorialText()
    {
        // Loads the texts by subkey before any branch. SPECIAL_BENCH keeps the component when it
        // cannot launch yet, so a later call can retry.
        SetTextList();

        //Tutoriales con texto variable
        if (tutorial_text_type == TUTORIALTYPE.DEFAULT)
        {
            Singleton.Instance.UITutorialText.ActivateTutorial(text_list, type_list, input_name_list);
        }
        //Tutoriales que dependen de ciertos valores o bools
        else if (tutorial_text_type == TUTORIALTYPE.SPECIAL_BENCH)
        {
            if(CanLaunchTutorial)
            {
                Singleton.Instance.UITutorialText.ActivateTutorial(text_list, type_list, input_name_list);
            }

            else
            {
                return;
            }
        }
        //Tutoriales con texto fijo
        else
        {
            Singleton.Instance.UITutorialText.ActivateTutorial(tutorial_text_type);
        }

        // Removes only this component, so the banner shows once per object instance.
        Destroy(this);
    }
    private void SetTextList()
    {
        text_list = Singleton.Instance.TextManager.GetSubkeyTextList("tutorials", subkey);
        
    }
}
