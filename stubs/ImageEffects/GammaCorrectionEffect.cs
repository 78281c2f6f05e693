// Stand-in for the camera effect GammaCorrectionEffect: corrects nothing; it keeps its gamma
// (1 = unchanged).
using UnityEngine;

public class GammaCorrectionEffect : MonoBehaviour
{
    public float gamma = 1f;
}
