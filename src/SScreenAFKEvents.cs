/*
 * Idle watcher for a demo: while the game is in the NORMAL state it counts time since the last
 * input, which the input manager's events reset. Past the first threshold it takes input and shows
 * a fade screen; past the second it reloads scene 0. While the screen is shown, button A reloads
 * and button B hides it and releases input.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SScreenAFKEvents : MonoBehaviour
{
    [SerializeField]
    private float time_to_show_screen;

    [SerializeField]
    private float time_to_reset_demo;

    private float actual_time_since_input_pressed;
    private bool is_showing_screen;
    private bool is_reseting_scene;

    // Start is called before the first frame update
    void Start()
    {
        Singleton.Instance.InputManager.OnSendInput.AddListener(AnyInputSend);
    }

    // Update is called once per frame
    public void Update()
    {
        // The timer only advances in NORMAL; other states hold it at its current value.
        if (Singleton.Instance.StateMachine.actual_state == GAME_STATE.NORMAL)
        {
            //TIME SINCE NO INPUT
            actual_time_since_input_pressed += Time.deltaTime;

            // The is_showing_screen flag ensures the input receiver is enqueued and the fade shown
            // only once until button B clears it.
            if (actual_time_since_input_pressed > time_to_show_screen && !is_showing_screen)
            {
                Singleton.Instance.InputManager.EnqueReceiver(gameObject);
                Singleton.Instance.UI_AFKScreen.ShowFading();
                is_showing_screen = true;
            }

            //TIME TO RESET ANYWAY
            if (actual_time_since_input_pressed > time_to_reset_demo)
            {
                ResetScene();
            }
        }
    }

    public void AnyInputSend(string _input_received)
    {
        actual_time_since_input_pressed = 0;
    }

    void ResetScene()
    {
        // Guards against loading the scene again on later frames before the reload takes effect.
        if (!is_reseting_scene)
        {
            is_reseting_scene = true;
            SceneManager.LoadScene(0);
        }
    }

    public void OnInputButtonADown()
    {
        ResetScene();
    }

    /// <summary>
    /// Pairs with the EnqueReceiver in Update, returning input to the previous receiver.
    /// </summary>
    public void OnInputButtonBDown()
    {
        is_showing_screen = false;
        Singleton.Instance.UI_AFKScreen.HideFading();
        Singleton.Instance.InputManager.DequeReceiver();
    }
}
