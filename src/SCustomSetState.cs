/*
 * Holds inspector-set values for a sound state group and its value, plus a flag marking it as an
 * archipelago group. It exposes them read-only.
 */
using UnityEngine;

public class SCustomSetState : MonoBehaviour {
	[SerializeField] private string switch_name;
    [SerializeField] private bool is_archipelago_group_state;
    [SerializeField] private string switch_value;

    public string StateGroupName { get { return switch_name; } }
    public bool IsArchipelagoGroupState { get { return is_archipelago_group_state; } }
    public string StateValue { get { return switch_value; } }
}
