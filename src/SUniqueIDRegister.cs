/*
 * Static map, shared across the process, from GUID strings to Unity instance ids, filled by SGUID
 * at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SUniqueIDRegister
{
    public static Dictionary<string, int> Mapping = new Dictionary<string, int>();

	public static void Deregister(string _GUID)
    {
		if( string.IsNullOrEmpty(_GUID))
		{
			Debug.Log("_guid is empty");
			return;
		}

        if (Mapping.ContainsKey(_GUID))
        {
            Mapping.Remove(_GUID);
        }
	}

	public static void Register(string _GUID, int _instance_id)
    {
        // Duplicate ids are ignored, so the first registered instance keeps the id.
        if (!Mapping.ContainsKey(_GUID))
        {
            Mapping.Add(_GUID, _instance_id);
        }
    }

    public static int GetInstanceId(string _GUID)
    {
        // Unknown ids leave this at 0, so callers get 0 back.
        int instanceId = 0;
        Mapping.TryGetValue(_GUID, out instanceId);
        return instanceId;
    }
}
