/*
 * Reads the saved island file named after the assigned text asset. It deserializes that file with
 * BinaryFormatter into IslandGeneratorData and hands it to the islands manager to build the
 * island.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

//class that only contains a variable to know wich mesh diferent button has to load
public class ButtonLoadIsland : MonoBehaviour {

    #region private serialized
    TextAsset text_asset;
    #endregion 

    #region PROPERTIES

    public TextAsset IslandTextAsset 
    {
        get { return text_asset; }
        set { text_asset = value; }
    }

    #endregion 

    public void LoadIsland()
    {        
        BinaryFormatter bf = new BinaryFormatter();
        // Only the asset's name is used, so a matching .bytes file must exist under
        // Resources/SavedIslands on disk.
        FileStream file = File.Open(Application.dataPath + "/Resources/SavedIslands/" + IslandTextAsset.name + ".bytes", FileMode.Open);
        IslandGeneratorData island_data = (IslandGeneratorData)bf.Deserialize(file);
        file.Close();
        Singleton.Instance.IslandsManager.CreateLoadCustomIsland(island_data);                
    }

}
