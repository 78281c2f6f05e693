/*
 * Creates 250 empty child GameObjects, logs each name as a warning, then destroys them all.
 * ConstantLag repeats this every half second while constant_lag is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class SIntentionalLag : MonoBehaviour {

    bool constant_lag = false;

    List<GameObject> go_list = new List<GameObject>();

    int num_go = 250;

	void Update () {
	}

	public void Lag(){
		for (int i = 0; i < num_go; i ++) {
			GameObject go = new GameObject();
			go.transform.parent = transform;
			go_list.Add(go);
		}
		foreach(GameObject go in go_list){
			Debug.LogWarning(go.name);
		}
		for (int i = 0; i < num_go; i ++) {
			Destroy(go_list[i]);
		}
		// Clearing the list keeps the next call from logging or destroying this batch again.
		go_list.Clear();

	}

	void ConstantLag(){
		for (int i = 0; i < num_go; i ++) {
			GameObject go = new GameObject();
			go.transform.parent = transform;
			go_list.Add(go);
		}
		foreach(GameObject go in go_list){
			Debug.LogWarning(go.name);
		}
		for (int i = 0; i < num_go; i ++) {
			Destroy(go_list[i]);
		}

		go_list.Clear();

		if (constant_lag)		
			Invoke("ConstantLag", 0.5f);
	}

}
