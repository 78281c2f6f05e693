/*
 * Colors an object's materials with a palette, either one named in the inspector or a random one.
 * Start decides when this happens. In the archipelago it waits for the islands manager to report
 * that all islands are loaded. In caves, and for exported islands, it applies the colors at once,
 * and in any other environment it does nothing. IslandsLoaded then prepares the material manager,
 * picks the palette and pushes materials down the hierarchy.
 */
using UnityEngine;
using System;

public class SObjectMaterialsAsIslands : MonoBehaviour {

    [SerializeField, HideInInspector]
    ColorComplementary object_color;

    [SerializeField]
    SIslandMaterialsManager object_materials;

    [SerializeField]
    string fixed_palette_name;
    Palette fixed_palette;

    [SerializeField]
    bool is_exported_island;

    void Awake() {
    }

    void Start() {
        // Exported islands skip the palette lookup below, so fixed_palette stays null and they
        // always get a random palette.
        if (!is_exported_island) {
            //We need to add it manually as in exported scene we dont have the islandsmanager
            if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.ARCHIPELAGO) {
                Singleton.Instance.IslandsManager.OnAllIslandsLoaded.AddListener(IslandsLoaded, 2);

                if (!String.IsNullOrEmpty(fixed_palette_name)) {
                    fixed_palette = Singleton.Instance.PalettesManager.GetPaletteByName(fixed_palette_name);
                }
            }
            else if (Singleton.Instance.EnviroChanges.ActualEnviro == TYPE_ENVIRO.CAVES) {
                if (!String.IsNullOrEmpty(fixed_palette_name)) {
                    fixed_palette = Singleton.Instance.PalettesManager.GetPaletteByName(fixed_palette_name);
                }

                IslandsLoaded();
            }
        } else {
            IslandsLoaded();
        }
    }

    void Update() {

    }

    void IslandsLoaded() {

        InitializeMaterialManager();

        // With no fixed palette, SetRandomColors applies the materials itself after choosing the
        // colors.
        if (fixed_palette == null) {
            SetRandomColors();
        } else {
            object_color.SetAsPalette(fixed_palette);

            SetAssetsMaterials();
        }
    }

    void InitializeMaterialManager() {
        if (object_materials == null) {
            object_materials = new SIslandMaterialsManager();
            // The manager is initialized in both branches, before any palette is set, with
            // object_color passed by reference.
            object_materials.Initialize(ref object_color, this);
        }
        else {
            object_materials.Initialize(ref object_color, this);
        }
    }

    void SetRandomColors() {
        if (Singleton.Instance.PalettesManager != null) {
            Palette new_palette = Singleton.Instance.PalettesManager.GetRandomPalette();

            if (new_palette != null) {
                object_color.SetAsPalette(new_palette);
            }
        }
        else {
            // This is the fallback when no palettes manager exists. Random.Range with ints
            // excludes the upper bound, so the index runs from 0 to Count - 1.
            PaletteItems list_palettes = Resources.Load<PaletteItems>("Palettes/ListPalettes");
            if (list_palettes != null) {
                Palette new_palette = list_palettes.list_palettes[UnityEngine.Random.Range(0, list_palettes.list_palettes.Count)];

                if (new_palette != null) {
                    object_color.SetAsPalette(new_palette);
                }
            }
        }

        // This still runs when no palette was found, and object_color is then left as it was.
        SetAssetsMaterials();
    }

    void SetAssetsMaterials() {
        if (Application.isPlaying) {
            SBaseDistanceCulling dist_culling = GetComponent<SBaseDistanceCulling>();
            if (dist_culling != null) {
                // When distance culling uses a combined-mesh parent, that hierarchy receives the
                // materials instead of this object's.
                if (dist_culling.ParentCombineMeshes != null) {
                    SetMaterialsRecursively(dist_culling.ParentCombineMeshes.gameObject);
                }
                else {
                    SetMaterialsRecursively(gameObject);
                }
            } else {
                SetMaterialsRecursively(gameObject);
            }

            // Exported islands also get a second pass over their direct children that carry a
            // Renderer.
            if (is_exported_island) {
                for (int i = 0; i < transform.childCount; i++) {
                    Renderer render = transform.GetChild(i).GetComponent<Renderer>();
                    if (render != null) {
                        object_materials.SetObjMaterials(transform.GetChild(i).gameObject);
                    }
                }
            }
        }
    }

    void SetMaterialsRecursively(GameObject _go) {
        // Works depth first: the object itself, then each child subtree in order.
        object_materials.SetObjMaterials(_go);

        for (int i = 0; i < _go.transform.childCount; i++) {
            SetMaterialsRecursively(_go.transform.GetChild(i).gameObject);
        }
    }
}
