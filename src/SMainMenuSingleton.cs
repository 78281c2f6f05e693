/*
 * Lazily created plain object, not a MonoBehaviour, through which main menu components find each
 * other; components such as the manager, screen and options assign themselves in Awake, and others
 * read the properties afterwards.
 */
using UnityEngine;

public class SMainMenuSingleton {
    static SMainMenuSingleton instance;
    public static SMainMenuSingleton Instance
    {
        get
        {
            // Created on first access and kept in a static field, so it outlives scene loads.
            if (instance == null)
            {
                instance = new SMainMenuSingleton();
            }
            return instance;
        }
    }

    public SMainMenuManager MainMenuManager
    {
        get;
        set;
    }

    public SUIQuestionsMainMenu UIQuestions
    {
        get;
        set;
    }

    public SMainMenuNewGameFlow MainMenuNewGameLogic
    {
        get;
        set;
    }

    public SMainMenuScreen MainMenuScreen
    {
        get;
        set;
    }

    public SUIMainMenuScreen UIMainMenuScreen
    {
        get;
        set;
    }

    public SMainMenuOptions MainMenuOptions
    {
        get;
        set;
    }

    public Transform MainMenuCameraTransform
    {
        get;
        set;
    }
}
