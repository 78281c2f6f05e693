/*
 * Loads the palette list from Resources when enabled, in the editor as well, and serves palettes
 * either by name or at random without repeats. Random draws take from a pool of indices until it
 * is empty and then refill it, so every palette comes up once per cycle.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SIslandPalettesManager : MonoBehaviour
{
    private PaletteItems loaded_palettes;
    private List<int> list_random_index = new List<int>();

    void OnEnable()
    {
        loaded_palettes = Resources.Load<PaletteItems>("Palettes/ListPalettes");
        if(loaded_palettes != null)
        {
            InitializeRandom();
        }
        Singleton.Instance.PalettesManager = this;
    }

    private void InitializeRandom()
    {
        for (int i = 0; i < loaded_palettes.list_palettes.Count; i++)
        {
            list_random_index.Add(i);
        }
    }

    /// <summary>
    /// Returns null when no list was loaded or when no palette has that name.
    /// </summary>
    public Palette GetPaletteByName(string _name_palette)
    {
        if(loaded_palettes != null)
        {
            Palette searched_palette = loaded_palettes.GetPaletteByName(_name_palette);
            if(searched_palette != null)
            {
                return searched_palette;
            }
        }
        return null;
    }

    public Palette GetRandomPalette()
    {
        // For example, with 3 palettes the pool is [0,1,2]. If Range picks position 1, palette 1
        // is returned and the pool becomes [0,2]. After the third draw the pool refills.
        int index = UnityEngine.Random.Range(0, list_random_index.Count);
        int random_index = list_random_index[index];
        list_random_index.RemoveAt(index);
        if(list_random_index.Count == 0)
        {
            InitializeRandom();
        }
        return loaded_palettes.list_palettes[random_index];
    }

    /// <summary>
    /// Draws from the same pool as GetRandomPalette, so it changes which palettes later draws can
    /// return.
    /// </summary>
    public void TestingRand()
    {
        int index = UnityEngine.Random.Range(0, list_random_index.Count);
        int random_index = list_random_index[index];
        list_random_index.RemoveAt(index);
        if (list_random_index.Count == 0)
        {
            InitializeRandom();
        }
        Debug.Log("Number random is " + random_index);
    }

}
