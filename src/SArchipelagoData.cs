/*
 * Holds the save records of an archipelago's children, serialized together as one binary file.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class SArchipelagoData : SBaseSaveData
{

	public List<SBaseSaveData> list_data_saved  = new List<SBaseSaveData>();

}
