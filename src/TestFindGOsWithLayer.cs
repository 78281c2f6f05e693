/*
 * From the Inspector context menu, logs the name of each active loaded GameObject whose layer
 * matches layer_string.
 */
using UnityEngine;

public class TestFindGOsWithLayer : MonoBehaviour
{

	public string layer_string;

	[ContextMenu("Find gos with layer")]
	public void FindGosWithLayer(){

		GameObject[] gos = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];

		for(int i = 0; i < gos.Length; i++){
			if(gos[i].layer == LayerMask.NameToLayer(layer_string)){
				Debug.Log(gos[i].name + " has layer " + layer_string);
			}
		}

	}

}
