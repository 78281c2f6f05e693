/*
 * Common base for save records. PrepareToSave stamps the record with the object's SGUID id and its
 * name, then resets the serialized payload string.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

[Serializable]
public class SBaseSaveData
{
	public string GUID_data = "NONE";
    public string serialized_data = "NONE";
    public string name_object_saved = "NONE";

    public void SerializeData()
    {
		serialized_data = string.Empty;
    }

	public void PrepareToSave(Transform _trans_save_element)
	{
        // Without an SGUID, GUID_data keeps its previous value, which is "NONE" on a fresh record.
        if (_trans_save_element.GetComponent<SGUID>() != null)
        {
            GUID_data = _trans_save_element.GetComponent<SGUID>().GUID;
        }

        name_object_saved = _trans_save_element.name;
		SerializeData();
	}

}
