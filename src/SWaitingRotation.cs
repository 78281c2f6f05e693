/*
 * Animator state behaviour with no overridden callbacks, so attaching it changes nothing.
 */
using UnityEngine;

public class SWaitingRotation : StateMachineBehaviour
{
}
