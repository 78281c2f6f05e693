using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectAsset : ScriptableObject
{
	[SerializeField]
	public Inventory.ObjectInventory obj;

	public GameObject go_tool;
	/// <summary>
	/// Name of the script to attach, kept as a string so the asset does not break.
	/// </summary>
	public string name_script;			// para añadir el script, y no se rompa 
	public string attached_script;
	public List<GameObject> list_go_resources = new List<GameObject>();
}
