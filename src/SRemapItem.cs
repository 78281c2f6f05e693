/*
 * Rebinds one named command. A click blocks normal input and puts the item into a waiting state.
 * Each frame, Update then asks the controller configurator to assign an axis or a key to the
 * command, and the first success saves the configuration and unblocks input.
 */
using UnityEngine;
using UnityEngine.UI;

public class SRemapItem : SBaseMenuItem
{
    [SerializeField]
    private string command_to_remap;
    private bool is_waiting_input;

    [SerializeField]
    private Text text_input;

    public override void Click()
    {
        Singleton.Instance.InputManager.ControllerConfigurator.PreRemapCommand();
        Singleton.Instance.InputManager.BlockInput = true;
        Singleton.Instance.InputManager.BlockFrameInput();

        is_waiting_input = true;
    }

    void Update()
    {
        if(is_waiting_input)
        {
            // Axes are tried first; the key check runs only in frames where no axis was assigned.
            if(Singleton.Instance.InputManager.ControllerConfigurator.UpdateAndAssignValidAxisToCommand(command_to_remap))
            {
                RemappingFinished();
            }
            else if (Singleton.Instance.InputManager.ControllerConfigurator.UpdateAndAssignKeycodeToCommand(command_to_remap))
            {
                RemappingFinished();
            }
        }
    }

    void RemappingFinished()
    {
        Singleton.Instance.InputManager.ControllerConfigurator.SaveConfiguration();
        is_waiting_input = false;
        Singleton.Instance.InputManager.BlockInput = false;
        Singleton.Instance.InputManager.BlockFrameInput();
    }

   

}
