/*
 * Builds one load button for each asset found in the Resources SavedIslands folder. Each button is
 * given its asset and a label with the asset's name, and the buttons are laid out in a horizontal
 * row under this object's parent.
 */
using UnityEngine;

public class ItemsLoadIsland : MonoBehaviour {

    #region public serialized
    public GameObject prefab_button;
    #endregion 

    public void CreateButtons()
    {
        //lets load all the prefabs
        Object[] prefabs = Resources.LoadAll("SavedIslands");
        int index = 0;
        foreach (Object loaded_prefab in prefabs)
        {
            //creates the buttons
            TextAsset asset_cast = loaded_prefab as TextAsset;
            GameObject new_button_object = GameObject.Instantiate(prefab_button);
            new_button_object.transform.parent = this.transform.parent;
            // The button later reads this asset's name to open the matching .bytes file.
            new_button_object.GetComponent<ButtonLoadIsland>().IslandTextAsset = asset_cast;
            Vector3 new_pos = new_button_object.GetComponent<RectTransform>().anchoredPosition;
            // Buttons sit 100 units apart starting at x=100, so index 0 goes to 100 and index 2 to
            // 300, all at y=-250.
            new_pos.x = 100.0f*index + 100.0f;
            new_pos.y = -250.0f;
            new_button_object.GetComponent<RectTransform>().anchoredPosition = new_pos;
            new_button_object.GetComponentInChildren<UnityEngine.UI.Text>().text = asset_cast.name;
            index++;
        }
    }
}
