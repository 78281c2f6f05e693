// Stand-in for the camera effect StylizedFog: draws nothing; src only turns it on and off
// (enabled).
using UnityEngine;

public class StylizedFog : MonoBehaviour
{
}
