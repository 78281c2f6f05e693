/*
 * Maps a stick direction to a chord index by splitting the full circle into angular sectors.
 * Setting ActualTypeChordSelector rebuilds the sector list: four quarter sectors whose first one
 * wraps across angle 0, or six equal sectors starting at 0. UpdateChordSelected converts x,y into
 * an angle in [0, 2π), and then picks the first sector that contains it. It sets -1 when both axes
 * are inside the dead zone. ChordSelected keeps its value until the next matching update or
 * ResetChordSelected.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGuitarChordSelector {

    public enum TYPE_CHORDS_SELECTOR { FOUR, SIX}
    private TYPE_CHORDS_SELECTOR actual_type_chords;
	
    private List<SChordSector> list_sectors = new List<SChordSector>();

    /// <summary>
    /// Each axis is compared with this separately, by absolute value, not against the stick's
    /// length.
    /// </summary>
    private float dead_zone;
	public float DeadZone {
		get { return dead_zone; }
		set { dead_zone = value; }
	}
    /// <summary>
    /// Raw Atan2 result in (-π, π].
    /// </summary>
    private float radians;
    /// <summary>
    /// Same angle shifted into [0, 2π) so it can be compared with the sector bounds.
    /// </summary>
    private float radians_linear;
    public TYPE_CHORDS_SELECTOR ActualTypeChordSelector {
		get { return actual_type_chords; }
		set { actual_type_chords = value; SetChordSelectorAsType(actual_type_chords); }
	}

    private int chord_selected;
	public int ChordSelected {
		get { return chord_selected; }
	}
 
	/// <summary>
	/// Sectors are tested in list order and the first match wins, so the order built here decides
	/// ties where sectors overlap.
	/// </summary>
	private void SetChordSelectorAsType(TYPE_CHORDS_SELECTOR _type_selected) {
        list_sectors.Clear();

        float _acumulated = 0;
        float _dif;
        // SelectorType.Four        
        if (_type_selected == TYPE_CHORDS_SELECTOR.FOUR) {
            _dif = Mathf.PI / 2;
            for (int i = 0; i < 4; i++) {
                SChordSector _sector_temp = new SChordSector();
                 if (i == 0) {
                    // Sector 0 is centred on angle 0 (positive x) and spans about 5.498 to 0.785.
                    // Because from is greater than to, it is flagged cross_0 and tested with OR.
                    _sector_temp.from = (Mathf.PI * 2) - (_dif / 2);
                    _sector_temp.to = (_dif / 2);
                    _sector_temp.cross_0 = true;
                    _acumulated = _dif / 2;
                }
                else {
                    // Each later FOUR sector starts 0.01 after the previous end: 0.795–2.366,
                    // 2.376–3.947, 3.957–5.528. The last one overlaps sector 0, which wins because
                    // it is checked first.
                    _sector_temp.from = _acumulated + 0.01f;
                    _sector_temp.to = _sector_temp.from + _dif;
                    _acumulated = _sector_temp.to;
                }
                list_sectors.Add(_sector_temp);
            }
        }
        // SelectorType.Six
        else if (_type_selected == TYPE_CHORDS_SELECTOR.SIX) {
            // SIX sectors start at 0 with no wrap sector, and each later one adds 0.01, so the last one
            // ends at about 6.33, just past 2π.
            _dif = (Mathf.PI * 2) / 6;
            _acumulated = -0.01f;
            for (int i = 0; i < 6; i++) {
                SChordSector _sector_temp = new SChordSector();
                _sector_temp.from = _acumulated + 0.01f;
                _sector_temp.to = _sector_temp.from + _dif;
                _acumulated = _sector_temp.to;
                list_sectors.Add(_sector_temp);
            }
        }
    }

    public void UpdateChordSelected(Vector2 _vec_input) {
        UpdateChordSelected(_vec_input.x, _vec_input.y);
    }

    public void UpdateChordSelected(float _x_input, float _y_input) {
        // With a dead zone of 0.4, input (0.3, 0.3) gives -1 even though its length is about 0.42.
        if (Mathf.Abs(_x_input) < DeadZone && Mathf.Abs(_y_input) < DeadZone) {
            chord_selected = -1;
            return;
        }

        CalculateRadians(_x_input, _y_input);
        // If the angle falls in one of the 0.01 gaps, no sector matches and chord_selected keeps
        // its previous value.
        for (int i = 0; i < list_sectors.Count; i++) {
            if (list_sectors[i].cross_0) {
                if (radians_linear >= list_sectors[i].from || radians_linear <= list_sectors[i].to) {
                    chord_selected = i;
                    return;
                }
            }
            else {
                if (radians_linear >= list_sectors[i].from && radians_linear <= list_sectors[i].to) {
                    chord_selected = i;
                    return;
                }
            }
        }
    }

    private void CalculateRadians(float _x_input, float _y_input) {

        radians = Mathf.Atan2(_y_input, _x_input);
        radians_linear = radians;
        if (radians < 0) {
            // For negative r this equals 2π + r. For example, r = -π/2 gives π + |π - π/2| = 3π/2
            // ≈ 4.712.
            radians_linear = Mathf.PI + Mathf.Abs(Mathf.PI - Mathf.Abs(radians));
        }
    }

    public void ResetChordSelected() {
        chord_selected = -1;
    }
}

/// <summary>
/// Bounds are in radians on the [0, 2π) scale. A cross_0 sector has from greater than to and covers
/// the angles on both sides of 0.
/// </summary>
public class SChordSector {

    public bool cross_0;
    public float from, to;
}
