/*
 * Top-level save record holding the scene to reopen and two progress flags.
 */
using System;
using UnityEngine;

[Serializable]
public class GeneralSaveData : SBaseSaveData
{
    public string scene_name_to_load;
    public bool intro_done;
    public bool is_valid_savedata;
}
