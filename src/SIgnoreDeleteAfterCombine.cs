/*
 * Declares an empty component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.Events;

public class SIgnoreDeleteAfterCombine : MonoBehaviour
{

}
