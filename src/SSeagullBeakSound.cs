/*
 * Plays the seagull talk sound, via SAudioManager's proximity check, each time a sibling
 * SAnimationEventLinker fires its event.
 */
using UnityEngine;

public class SSeagullBeakSound : MonoBehaviour
{

    void Start()
    {
        if (GetComponent<SAnimationEventLinker>() != null)
        {
            GetComponent<SAnimationEventLinker>().MyEvent.AddListener(BeakSound);
        }
    }

    private void BeakSound(int _num)
    {
        SAudioManager.CheckIfCharacterIsNearEnough("ESeagullTalk", gameObject);
    }
}
