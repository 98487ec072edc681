/*
 * Chooses the next scene. In MainMenu, MenuScript.CarrilActual picks a level, the achievements,
 * settings or titles scene. From any other scene it returns to MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevel : MonoBehaviour
{
    public MenuManager MenuScript;

    void LoadNewLevel()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            switch (MenuScript.CarrilActual)
            {
                // Value 7, like any value outside 0 to 6, loads nothing.
                case 7: break;
                case 0: SceneManager.LoadScene("Nivel 1"); break;
                case 1: SceneManager.LoadScene("Nivel 2"); break;
                case 2: SceneManager.LoadScene("Nivel 3"); break;
                case 3: SceneManager.LoadScene("Nivel 4"); break;
                case 4: SceneManager.LoadScene("Logros"); break;
                case 5: SceneManager.LoadScene("Settings"); break;
                case 6: SceneManager.LoadScene("Titles"); break;
            }
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
