/*
 * Runs the two-step guitar tutorial: taking out the guitar, then getting ready to play. Awake
 * registers the component in Singleton and fills module_list. Start lets the base class set up,
 * then loads each module's text for the current input type.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SGuitarTutorial : STutorialBase
{
    public                      SGuitarTutorial() { }

    private void                Awake()
    {
        Singleton.Instance.GuitarTutorialManager = this;

        module_list.Add(new SGTTakeOutGuitarModule());
        module_list.Add(new SGTReadyToPlayGuitarModule());
    }

    public override void        Start()
    {
        base.Start();

        RefreshTexts();
    }

    private void                Update()
    {
        
    }

    public override void       StartTutorial()
    {
        // Repeat calls are ignored once tutorial_launched is true.
        if (tutorial_launched) return;

        base.StartTutorial();
    }

    public override void           NextTutorialModule()
    {
        base.NextTutorialModule();
    }

    public override void        OnInputButtonADown()
    {
        base.OnInputButtonADown();
    }

    public override void        RefreshTexts()
    {
        var input_type = Singleton.Instance.InputManager.GetActualType(); 
        switch (input_type)
        {
            // Mouse input reads the "tutorials_keyboard" chunk; gamepad and any other type use
            // "tutorials".
            case InputManager.INPUT_TYPE.MOUSE:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials_keyboard", subkey);
                break;
            case InputManager.INPUT_TYPE.GAMEPAD:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
                break;
            default:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
                break;
        }

        // With two modules, a third chunk under subkey would make module_list[2] throw.
        for (int i = 0; i < texts.Count; ++i)
        {
            module_list[i].text_list.Clear();
            module_list[i].text_list.AddRange(texts[i]); 
        }
    }
}
