// Stand-in for Amplify Motion's AmplifyMotionEffect (camera motion blur): blurs nothing; src only
// turns it on and off (enabled).
using UnityEngine;

public class AmplifyMotionEffect : MonoBehaviour
{
}
