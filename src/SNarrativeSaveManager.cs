/*
 * Saves and loads the narrative progress: branch choice, player and lover genders, appearance,
 * question-answer records and boat name. SaveElement gathers these from the managers into one
 * NarrativeSaveData and writes it with BinaryFormatter; LoadElement reads it back and pushes each
 * value into the same managers. The file path is built in Start from the save manager's folder, so
 * loading or saving is only meaningful after Start has run. Awake registers this component on the
 * singleton so other code can reach it.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class SNarrativeSaveManager : MonoBehaviour, SISaveElement
{
    //SISAVEELEMENT////////
    public SBaseSaveData DataToSave => narrative_save_data;

    /// <summary>
    /// Exposed through CanBeModified for the save interface; nothing here reads it.
    /// </summary>
    bool can_be_modified = true;
    public bool CanBeModified { get { return can_be_modified; } set { can_be_modified = value; } }
    ////////////////////////

    private string path_narrative_data = string.Empty;
    
    [SerializeField]
    protected NarrativeSaveData narrative_save_data = new NarrativeSaveData();

    private void Awake()
    {
        Singleton.Instance.NarrativeSaveManager = this;
    }

    void Start()
    {
        // Joins the save folder path and file name directly, so SavedataPath must already end with
        // a separator.
        path_narrative_data = Singleton.Instance.SaveManager.SavedataPath + "NarrativeData.savegame";

    }

    /// <summary>
    /// Does nothing when no save file exists, leaving the current narrative data and managers
    /// unchanged.
    /// </summary>
    public void LoadElement()
    {
        if (File.Exists(path_narrative_data))
        {
            var bf = new BinaryFormatter();
            var file = File.Open(path_narrative_data, FileMode.Open);
            // The stored object is deserialized as the base save type and then cast, so a file
            // holding another subtype would fail the cast below.
            var data = (SBaseSaveData)bf.Deserialize(file);
            file.Close();

            // Set the data
            narrative_save_data = (NarrativeSaveData)data;

            //Branch selection
            Singleton.Instance.QABranchManager.SelectBranch(narrative_save_data.branch_selected);

            //Characters
            Singleton.Instance.CharacterSelection.SetSailorGender(narrative_save_data.player_gender);
            // The false argument is passed through to the character selection; the appearance is
            // applied next and then used again for SetGender.
            Singleton.Instance.CharacterSelection.SetLoveGender(narrative_save_data.lover_gender, false);
            Singleton.Instance.CharacterSelection.SetAppearence(narrative_save_data.appearence_selected);

            //QAData
            Singleton.Instance.QAManager.AnswerDataList.AddRange(narrative_save_data.qa_data_list);

            // Runs after the stored answers are appended, applying the saved appearance to the
            // character manager.
            Singleton.Instance.CharacterSelection.SetGender(
                Singleton.Instance.CharacterManager, 
                narrative_save_data.appearence_selected
            );

            Singleton.Instance.BoatManager.boat_name_textMesh.text = narrative_save_data.boat_name;
            // The boat name text is set before this call, so the boat setup after load sees the
            // loaded name.
            Singleton.Instance.BoatManager.SetBoatNameAfterLoad();
        }
    }

    public void SaveElement()
    {
        //Save the narrative
        narrative_save_data.branch_selected = Singleton.Instance.QABranchManager.branch_selected;

        //Characters
        narrative_save_data.player_gender = Singleton.Instance.CharacterSelection.PlayerGender;
        narrative_save_data.lover_gender = Singleton.Instance.CharacterSelection.LoverGender;
        narrative_save_data.appearence_selected = Singleton.Instance.CharacterSelection.PlayerAppearence;

        // Clearing first keeps repeated saves from stacking old answers in front of the current
        // list.
        narrative_save_data.qa_data_list.Clear();
        narrative_save_data.qa_data_list.AddRange(Singleton.Instance.QAManager.AnswerDataList);

        narrative_save_data.boat_name = Singleton.Instance.BoatManager.boat_name_textMesh.text;

        var bf = new BinaryFormatter();

        // The old file is deleted and a new one created, so the save always contains only this
        // serialization.
        File.Delete(path_narrative_data);
        var file = File.Create(path_narrative_data);

        bf.Serialize(file, narrative_save_data);
        file.Close();
    }
}


/// <summary>
/// Marked serializable so BinaryFormatter can write and read it, including its list of answers.
/// </summary>
[System.Serializable]
public class NarrativeSaveData : SBaseSaveData
{
    public SQABranchManager.BRANCHTYPE branch_selected;

    public SCharacterSelection.GENDER player_gender;
    public SCharacterSelection.GENDER lover_gender;
    public SCharacterSelection.GENDER appearence_selected;

    public string boat_name;

    public List<QAData> qa_data_list = new List<QAData>();
}
