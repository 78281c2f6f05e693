/*
 * Builds a gallery of custom sail images. InitializeSailImgManager scans a folder under the
 * application data path for .jpg and .png files, and a coroutine then loads each file through WWW
 * into a texture. The textures are wrapped as sprites, and each sprite gets one clickable slot in
 * a two-column scroll list. Clicking a slot applies that slot's texture to the boat's sail cloth.
 * Only files that load without error are added to texture_list, and sprite_list is built from it
 * in the same order, so index i refers to the same image in both lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Collections;

public class SSailImgManager : MonoBehaviour {

    [SerializeField]
    private GameObject SailSlotPrefab;

    private string data_path;

    private List<Texture2D> texture_list = new List<Texture2D>();

    private List<Sprite> sprite_list = new List<Sprite>();

    private List<string> file_list = new List<string>();

    private string pathPrefix = "file://";

    [SerializeField]
    private GameObject scroll_container;

    private string folder_name = "/CustomSails/";

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
	
	}

    public void InitializeSailImgManager() {
        // The folder is created when it is absent, so the later GetFiles call does not throw on a
        // first run and simply finds no files.
        data_path = Application.dataPath + folder_name;
        DirectoryInfo di = new DirectoryInfo(data_path);
        if (!di.Exists) {
            Directory.CreateDirectory(data_path);
        }
        string[] files = Directory.GetFiles(data_path);
        foreach (string f in files) {
            // The extension check is case-sensitive, so a name ending in .PNG or .jpeg is skipped.
            if (f.EndsWith(".jpg") || f.EndsWith(".png")){
                file_list.Add(f);
            }
        }

        StartCoroutine(LoadSailsFromFolder());
    }

    IEnumerator LoadSailsFromFolder() {
        foreach (string _str in file_list) {
            string pathTemp = pathPrefix + _str;

            char[] temp_char = pathTemp.ToCharArray();
            pathTemp = string.Empty;
            foreach (char c in temp_char) {
                string s = c.ToString();
                switch (c) {
                    case '/':
                        break;
                    case ':':
                        break;
                    default:
                        if (c != ' ') {
                            s = WWW.EscapeURL(s);
                        }
                        break;
                }
                pathTemp += s;
            }

            WWW www = new WWW(pathTemp);
            // Yielding the WWW suspends the coroutine until the request finishes, so the files
            // load one after another rather than in parallel.
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
                // LoadImageIntoTexture replaces this texture's contents with the decoded image.
                Texture2D sail_temp = new Texture2D(1024, 1024, TextureFormat.DXT1, false);
                www.LoadImageIntoTexture(sail_temp);
                texture_list.Add(sail_temp);
            }
            else {
                Debug.LogError(www.error);
            }
        }

        // Sprites and buttons are built only after every listed file has been attempted.
        MakeSprites();

        SetButtonsOnUI();
    }

    private void MakeSprites() {
        foreach (Texture2D _t in texture_list) {
            Sprite sprite_temp = Sprite.Create(_t, new Rect(0.0f, 0.0f, (float)_t.width, (float)_t.height), new Vector2((float)_t.width / 2, (float)_t.height / 2));
            sprite_list.Add(sprite_temp);
        }
    }

    private void SetButtonsOnUI() {
        for (int i = 0; i < sprite_list.Count; i++) {
            GameObject slot_temp = Instantiate(SailSlotPrefab);
            slot_temp.transform.SetParent(scroll_container.transform);
            slot_temp.GetComponent<RectTransform>().anchorMin = new Vector2(0f, 1f);
            slot_temp.GetComponent<RectTransform>().anchorMax = new Vector2(0f, 1f);
            // Even indices go to the left column (x 83) and odd indices to the right (x 249), and
            // each row sits 160 units lower. For example, i = 3 goes to the right column in row
            // 3/2 = 1, at y = -80 - 160 = -240.
            if (i % 2 == 0) {
                slot_temp.GetComponent<RectTransform>().localPosition = new Vector3(83f, -80f + (Mathf.Floor(i / 2) * -160f), 0f);
            } else {
                slot_temp.GetComponent<RectTransform>().localPosition = new Vector3(249f, -80f + (Mathf.Floor(i / 2) * -160f), 0f);
            }
            slot_temp.GetComponent<UnityEngine.UI.Image>().sprite = sprite_list[i];
            Texture2D current_texture = texture_list[i];
            // Copying the texture into a loop-local variable gives each lambda its own texture.
            // Capturing i instead would make every listener read the loop variable's final value.
            slot_temp.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => SetCustomSail(current_texture));
        }
        // The container is 166 units tall per row and rounds up for an odd count: 5 sprites give
        // Ceil(2.5) = 3 rows, or 498 units.
        scroll_container.GetComponent<RectTransform>().sizeDelta = new Vector2(0f, 166f * Mathf.Ceil(sprite_list.Count / 2f));
    }

    /// <summary>
    /// Sets the "_SailDrawing" texture on the sail cloth's renderer. Reading .material gives that
    /// renderer its own material instance.
    /// </summary>
    public void SetCustomSail(Texture2D _t) {
        Singleton.Instance.BoatManager.GetBoatNavigation().GetSail.GetComponent<SSailWindBehaviour>().my_cloth.GetComponent<SkinnedMeshRenderer>().material.SetTexture("_SailDrawing", _t);
    }
}
