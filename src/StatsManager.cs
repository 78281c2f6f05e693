/*
 * Collects values under stat names in StatData lists. When the application quits, it writes each
 * stat to its own text file in a HeatMaps folder under the data path, as the values' ToString
 * output joined by semicolons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class StatsManager : MonoBehaviour {

	public string test_string;

	public Dictionary<string, StatData> stats_dic = new Dictionary<string, StatData>();
	
	void Awake () {
	
	}
	
	void Start () {
		
	}
	
	void Update () {
		
	}

	public void AddStat(string _stat, object _o){
		// The first value for a name creates its entry, stamped with the current time and typed
		// HEATMAP. Later values for that name are appended.
		if(stats_dic.ContainsKey(_stat)){
			stats_dic[_stat].object_list.Add(_o);
		}
		else{
			stats_dic.Add(_stat, new StatData(DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"), StatData.DATATYPE.HEATMAP));
			stats_dic[_stat].object_list.Add(_o);
		}
	}

	public void WriteTxtFile(StatData _statdata, string _id){

		string txt = string.Empty;
		
		int count = _statdata.object_list.Count;

		// For values a, b, c the text becomes "a;b;c": a separator follows every value except the
		// last.
		for(int i = 0; i < _statdata.object_list.Count; i++){
			txt += _statdata.object_list[i].ToString();
			if(i + 1 < count){
				txt += ";";
			}

		}

		if(!Directory.Exists (Application.dataPath + "/HeatMaps")) {
			Directory.CreateDirectory (Application.dataPath + "/HeatMaps");
		}

		File.WriteAllText(Application.dataPath + "/HeatMaps/heatmap" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + _id + ".txt", txt);
	}

	void OnApplicationQuit ()
	{
		int counter = 0;
		foreach(string s in stats_dic.Keys){
			// The id is the stat's index in the enumeration followed by Time.time, so stats
			// written in the same second get differing names.
			WriteTxtFile(stats_dic[s],counter.ToString() + Time.time);
			counter++;
		}
	}

}

/// <summary>
/// Values recorded for one stat, with a time stamp and a type tag.
/// </summary>
public class StatData{
	public string time_start;
	public DATATYPE my_type;

	// HEAT MAP STATS VARIABLES ////////
	public List<object> object_list = new List<object>();

	// END ////////

	public StatData (string _start_time, DATATYPE _my_type = DATATYPE.CUSTOM){
		my_type = _my_type;
		time_start = _start_time;
	}


	public enum DATATYPE{HEATMAP, CUSTOM}

}
