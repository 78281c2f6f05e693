/*
 * One main menu button tied to a menu state. A continue button checks in Awake whether a usable
 * save exists and, if not, marks itself inactive and hides, so SMainMenuScreen leaves it out of
 * its list. The highlight methods drive the linked UI Button's selection, and a click forwards
 * this selector to the main menu screen.
 */
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.EventSystems;

public class SMainMenuScreenSelector : MonoBehaviour {

    [SerializeField]
    SMainMenuManager.MAIN_MENU_STATE my_type;

    Button button_linked;

    /// <summary>
    /// Set in the inspector; cleared in Awake for a continue button that has no usable save.
    /// </summary>
    [SerializeField]
    bool is_active=true;
    public bool IsActive
    {
        get
        {
            return is_active;
        }
    }

    public SMainMenuManager.MAIN_MENU_STATE MyType
    {
        get
        {
            return my_type;
        }
    }

    void Awake()
    {
        button_linked = GetComponent<Button>();

        // Only the continue button checks saves; it is hidden when the save folder or
        // GeneralData.savegame is missing, or when the file exists but IsValidSavedata returns
        // false.
        if (MyType == SMainMenuManager.MAIN_MENU_STATE.CONTINUE)
        {
            string destinationFolder = Application.persistentDataPath + "/SaveData/";

            string filepath = destinationFolder + "GeneralData.savegame";

            if (Directory.Exists(Application.persistentDataPath + "/SaveData"))
            {
                if (File.Exists(filepath)) {
                    if (!IsValidSavedata()) {
                        is_active = false;
                        this.gameObject.SetActive(false);
                    }
                }
                else
                {
                    is_active = false;
                    this.gameObject.SetActive(false);
                }
                
            }
            else
            {
                is_active = false;
                this.gameObject.SetActive(false);

            }
        }

    }

    /// <summary>
    /// Expects GeneralData.savegame to exist, which Awake checks first. A save flagged valid
    /// passes; otherwise it passes only if archipelago_intro.savegame exists and holds a completed
    /// SIslandData. Example: an invalid general save plus an archipelago list with one completed
    /// island returns true.
    /// </summary>
    public bool IsValidSavedata()
    {
        string destinationFolder = Application.persistentDataPath + "/SaveData/";

        string filepath = destinationFolder + "GeneralData.savegame";

        BinaryFormatter bf = new BinaryFormatter();
        FileStream fileInfo = File.Open(filepath, FileMode.Open);

        SBaseSaveData data_found = (SBaseSaveData)bf.Deserialize(fileInfo);
        fileInfo.Close();

        GeneralSaveData general_data = (GeneralSaveData)data_found;

        if (!general_data.is_valid_savedata)
        {
            //Invalid savedata
            if (File.Exists(destinationFolder + "archipelago_intro.savegame"))
            {
                BinaryFormatter bfArchi = new BinaryFormatter();
                FileStream fileInfoArchi = File.Open(destinationFolder + "archipelago_intro.savegame", FileMode.Open);

                SBaseSaveData dataArchi_found = (SBaseSaveData)bfArchi.Deserialize(fileInfoArchi);
                fileInfoArchi.Close();

                SArchipelagoData archipelago = (SArchipelagoData)dataArchi_found;

                // Entries of other types are skipped, and the first completed island ends the
                // search.
                for (int i = 0; i < archipelago.list_data_saved.Count; i++)
                {
                    if (archipelago.list_data_saved[i] is SIslandData)
                    {
                        SIslandData island_data = (SIslandData)archipelago.list_data_saved[i];
                        if (island_data.data_completed)
                        {
                            return true;
                        }
                    }

                }
            }
        }
        else
        {
            //Valid savedata
            return true;
        }

        return false;
    }

    public void ForceHighlight()
    {
        button_linked.Select();
        // Besides selecting, applies the highlighted color at once with a zero-duration cross-fade
        // that ignores time scale.
        button_linked.targetGraphic.CrossFadeColor(button_linked.colors.highlightedColor, 0, true, true);
    }

    public void Highlight() {
        button_linked.Select();
    }

    public void UnHighlight() {
        // Clears the event system's current selection as a whole, not only this button's.
        EventSystem.current.SetSelectedGameObject(null);
    }

    public void OnClickSelector()
    {
        SMainMenuSingleton.Instance.MainMenuScreen.ClickOnSelector(this);
    }
}
