/*
 * Copies one IslandGenerator's settings, layer list, terrain grid, dimensions and persistent tiles
 * into a single serializable object. A generator can then be stored or rebuilt from this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class IslandGeneratorData
{
    public int initial_iterations_layer = 3;
    public int max_layers = 2;
    public float generation_decrease = 2f;
    public int ground_level = 1;
    public ColorComplementary island_color;
    public LayerGeneration initial_layer;

    public List<LayerGeneration> list_layers = new List<LayerGeneration>();

    public int size_x;
    public int size_y;
    public int size_z;
    /// <summary>
    /// Three-dimensional terrain grid taken from the generator, alongside the size_x, size_y and
    /// size_z values copied in the same constructor.
    /// </summary>
    public int[,,] BaseTerrain;

    public List<IslandTilePersistent> list_persistent_tiles;
    public int size;
    public int palette_index;

	/// <summary>
	/// This is the only constructor, so the field defaults above (3, 2, 2f, 1) are always
	/// overwritten by the generator's values. palette_index is not assigned here.
	/// </summary>
	public IslandGeneratorData(IslandGenerator _island)
    {
        island_color = _island.IslandColor;
        initial_layer = _island.InitialLayer;
        initial_iterations_layer = _island.SuperficialLayers;
        max_layers = _island.MaxHeight;
        generation_decrease = _island.GenerationDecrease;
        ground_level = _island.GroundLevel;
        list_layers = _island.list_layers;

        size_x = _island.size_x;
        size_y = _island.size_y;
        size_z = _island.size_z;
        BaseTerrain = _island.BaseTerrain;
        list_persistent_tiles = _island.ListPersistentTiles;
        size = _island.SIZE;
    }

   

}
