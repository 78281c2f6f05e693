/*
 * Holds a main color and a list of related colors, either derived from the main color by channel
 * arithmetic or taken from a palette's main and secondary colors. Callers fill the list with
 * CreateComplementary or SetAsPalette and then read entries by index with GetComplementary. Both
 * fill methods put the main color at index 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ColorComplementary
{
    /// <summary>
    /// Reads and writes go straight to the serialized SoloColor, so changing the main color does
    /// not rebuild the list.
    /// </summary>
    public Color MainColor { get { return main_color.SColor; } set { main_color.SColor = value; } }
    [SerializeField]
    private SoloColor main_color;

    [SerializeField]
    public string name_palette;

    /// <summary>
    /// This list is not serialized, so after a load it holds no colors until CreateComplementary or
    /// SetAsPalette runs.
    /// </summary>
    [System.NonSerialized]
    public List<Color> list_complementary_colors = new List<Color>();

    public ColorComplementary()
    {
        list_complementary_colors = new List<Color>();
    }

    public ColorComplementary(Color _color)
    {
        main_color.SColor = _color;
        CreateComplementary();
    }

    /// <summary>
    /// Gives blue for an out-of-range index and red when the list is empty, so a caller gets a
    /// visible color instead of an exception.
    /// </summary>
    public Color GetComplementary(int _index)
    {
        if(list_complementary_colors.Count > 0)
        {
            if (_index < 0 || _index >= list_complementary_colors.Count)
                return Color.blue;
            return list_complementary_colors[_index];
        }
        else
        {
            return Color.red;
        }
    }

    /// <summary>
    /// The null guard keeps the method usable when the list was never created, and clearing first
    /// leaves exactly four entries after each call.
    /// </summary>
    public void CreateComplementary()
    {
        if(list_complementary_colors == null)
        {
            list_complementary_colors = new List<Color>();
        }

        list_complementary_colors.Clear();
        float minRGB = Mathf.Min(MainColor.r, Mathf.Min(MainColor.g, MainColor.b));
        float maxRGB = Mathf.Max(MainColor.r, Mathf.Max(MainColor.g, MainColor.b));
        // Subtracting each channel from min plus max swaps the strongest and weakest channels. For
        // example, (0.2, 0.5, 0.8) gives a sum of 1.0 and a complement of (0.8, 0.5, 0.2). The
        // next two entries permute the same differences to (0.5, 0.8, 0.2) and (0.2, 0.8, 0.5).
        float sumRGB = minRGB + maxRGB;
        list_complementary_colors.Add(MainColor);
        list_complementary_colors.Add(new Color(sumRGB - MainColor.r, sumRGB - MainColor.g, sumRGB - MainColor.b));
        list_complementary_colors.Add(new Color(sumRGB - MainColor.g, sumRGB - MainColor.r, sumRGB - MainColor.b));
        list_complementary_colors.Add(new Color(sumRGB - MainColor.b, sumRGB - MainColor.r, sumRGB - MainColor.g));
    }

    /// <summary>
    /// Computes the same first complement as CreateComplementary without touching any instance
    /// state.
    /// </summary>
    public static Color ReturnComplementary(Color _main_color)
    {
        float minRGB = Mathf.Min(_main_color.r, Mathf.Min(_main_color.g, _main_color.b));
        float maxRGB = Mathf.Max(_main_color.r, Mathf.Max(_main_color.g, _main_color.b));
        float sumRGB = minRGB + maxRGB;
        return new Color(sumRGB - _main_color.r, sumRGB - _main_color.g, sumRGB - _main_color.b);
    }

    /// <summary>
    /// Leaves only two entries, main and secondary, so GetComplementary then returns blue for
    /// indices 2 and 3.
    /// </summary>
    public void SetAsPalette(Palette _palette)
    {
        main_color.SColor = _palette.main_color;
        list_complementary_colors.Clear();
        list_complementary_colors.Add(MainColor);
        list_complementary_colors.Add(_palette.secondary_color);
        name_palette = _palette.name_palette;
    }
}
