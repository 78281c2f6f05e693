/*
 * Draws a half-transparent red unit cube gizmo in the Scene view at each position that the linked
 * StatsManager holds under the keyword. HeatSession only stores a list of GameObjects.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeatManager : MonoBehaviour {

	public StatsManager stats_manager;
	public string keyword;


	List<HeatSession> heat_sessions_list = new List<HeatSession>();

	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void NewHeatSession(List<Vector3> _vect_list){
		
	}

	void CreatHeatBox(){
		
	}

	void OnDrawGizmos ()
	{
		// Each check guards the dictionary lookup below, so with no manager, no keyword or no
		// matching entry, nothing is drawn.
		if(stats_manager != null && !string.IsNullOrEmpty(keyword) && stats_manager.stats_dic.ContainsKey(keyword)){
			for(int i = 0; i < stats_manager.stats_dic[keyword].object_list.Count; i++)
			{
				// Every value stored under this keyword must be a boxed Vector3 for this cast to
				// succeed.
				Vector3 position = (Vector3)stats_manager.stats_dic[keyword].object_list[i];
				Gizmos.color = new Color(1,0,0,0.5F);
				Gizmos.DrawCube(position,new Vector3(1,1,1));
			}
		}
        
	}

}


public class HeatSession {

	public List<GameObject> heat_box_go = new List<GameObject>();


	public HeatSession (List<GameObject> _go_list){
		heat_box_go = _go_list;
	}


}
