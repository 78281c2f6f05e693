/*
 * Drives a staged sequence in which the child SInquisitionModule objects are lowered one step at a
 * time. Awake registers this manager on the singleton, and Start collects the modules. Each
 * MoveInquisition call moves every module, focusing the one whose index equals the saved counter,
 * then increments the counter. Saving stores the counter and the player position. Loading replays
 * each past step instantly with ForceComplete and puts the player back.
 */
using System.Collections.Generic;
using UnityEngine;

public class SInquisitionManager : MonoBehaviour, SISaveElement
{
    /// <summary>
    /// Filled in Start in GetComponentsInChildren order. A module's index is compared with the
    /// counter to choose the focused module.
    /// </summary>
    private List<SInquisitionModule> module_list = new List<SInquisitionModule>();

    private SInquisitionManagerData inquisition_data = new SInquisitionManagerData();

    public SBaseSaveData DataToSave
    {
        get
        {
            return inquisition_data;
        }
    }

    public bool CanBeModified
    {
        get
        {
            return true;
        }

        set
        {
            //Nothing
        }
    }

    void Awake()
    {
        // Set in Awake so other objects can reach the manager from their own Start.
        Singleton.Instance.InquisitionManager = this;
    }

    void Start()
    {
        GetModules();
    }
    #region Unity Callbacks
    // Update is called once per frame
    void Update()
    {
       
    }
    #endregion

    #region Private Methods
    private void GetModules()
    {
        module_list.Clear();
        module_list.AddRange(GetComponentsInChildren<SInquisitionModule>());
    }
    #endregion

    #region Public Methods

    [ContextMenu("MoveInquisition")]
    public void MoveInquisition()
    {
        // Every module moves on each step, focused or not. For example, with counter 0, module 0
        // is focused and all modules drop 9.4; with counter 1, module 1 is focused and all drop 6.
        for (int i = 0; i < module_list.Count; i++)
        {
            if (inquisition_data.counter == 0)
            {
                if(inquisition_data.counter == i)
                {
                    module_list[i].DoModuleMovement(true, 9.4f);
                }
                else
                {
                    module_list[i].DoModuleMovement(false, 9.4f);
                }
            }
            else
            {
                if (inquisition_data.counter == i)
                {
                    module_list[i].DoModuleMovement(true, 6);
                }
                else
                {
                    module_list[i].DoModuleMovement(false, 6);
                }
            }
        }
        
        // Incremented after the loop. Once it reaches module_list.Count, later calls move all
        // modules with none focused.
        inquisition_data.counter++;
    }

    [ContextMenu("Reset Modules")]
    public void ResetModules()
    {
        for (int i = 0; i < module_list.Count; i++)
        {
            module_list[i].ResetModule();
        }
        // The counter returns to 0 along with the module positions, so the next step uses 9.4
        // again.
        inquisition_data.counter = 0;
    }


    public void DoPlayerAstonishedAnimation()
    {
        Singleton.Instance.CharacterController.AnimatorManager.SetLayerWeight(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.dic_animator_layers["InquisitionAstonished"], 1, 0);
        Singleton.Instance.CharacterController.AnimatorManager.SetSpecificTrigger(Singleton.Instance.CharacterController.AnimatorManager.AnimatorHashId.inquisition_astonished);

        // Only blocks movement and raises the layer weight; this method does not restore either.
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
    }
    #endregion

    #region Savings
    public void SaveElement()
    {
        // Captures the player's current position so LoadElement can place the player there again.
        inquisition_data.player_pos = new SoloVector3(Singleton.Instance.CharacterController.transform.position);
        DataToSave.PrepareToSave(transform);
    }

    public void LoadElement()
    {
        // Needs an SGUID component on this object. If no data is found, the current data is kept.
        inquisition_data = (SInquisitionManagerData)Singleton.Instance.SaveManager.GetSaveDataFromGUID(GetComponent<SGUID>().GUID) ?? inquisition_data;

        // Replays steps 0 to counter-1 with the same focus rule and amounts as MoveInquisition.
        // For example, counter 2 drops every module by 9.4 + 6 = 15.4. Because module_list is
        // filled in Start, a call made before Start moves nothing.
        for (int j = 0; j < inquisition_data.counter; j++)
        {
            for (int i = 0; i < module_list.Count; i++)
            {
                if (j == 0)
                {
                    if (j == i)
                    {
                        module_list[i].ForceComplete(9.4f,true);
                    }
                    else
                    {
                        module_list[i].ForceComplete(9.4f, false);
                    }
                }
                else
                {
                    if (j == i)
                    {
                        module_list[i].ForceComplete(6, true);
                    }
                    else
                    {
                        module_list[i].ForceComplete(6, false);
                    }
                }
            }
        }

        // Assigns the saved SoloVector3 straight to the transform's position.
        Singleton.Instance.CharacterController.transform.position = inquisition_data.player_pos;

    }
    #endregion
}

[System.Serializable]
public class SInquisitionManagerData : SBaseSaveData
{
    public int counter = 0;
    public SoloVector3 player_pos;

    public SInquisitionManagerData()
    {

    }
}
