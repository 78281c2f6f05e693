/*
 * Marker component; SArchipelago recolors the islands carrying it and registers them as completed.
 */
using UnityEngine;
using UnityEngine.Events;
public class SIslandFixed : MonoBehaviour
{
}
