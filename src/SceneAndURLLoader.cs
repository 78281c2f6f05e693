using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneAndURLLoader : MonoBehaviour
{
    // A simple class to ease scene and URL loading, typically from a menu
    
    PauseMenu m_PauseMenu;
    
    void Awake()
    {
        // Cache the PauseMenu object
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }
    
    public void SceneLoad(string sceneName)
    {
        // The menu is turned off before loading; this needs a PauseMenu among the children, else
        // it throws.
        m_PauseMenu.MenuOff();
        SceneManager.LoadScene (sceneName);
    }
    
    public void LoadURL(string url)
    {
        Application.OpenURL (url);
    }
}
