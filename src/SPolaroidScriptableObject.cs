/*
 * Asset type, creatable from the Create menu, that stores a list of polaroid text entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.SerializableAttribute]
[CreateAssetMenuAttribute(fileName = "PolaroidData", menuName ="Solo/Polaroid")]
public class SPolaroidScriptableObject : ScriptableObject {
	public List<string> polaroid_content;
}
