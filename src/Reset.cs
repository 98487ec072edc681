/*
 * Forwards its Resetear call to PjScript so the player's run restarts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Reset : MonoBehaviour
{
    public PersonajeController PjScript;
    public LevelManager LvlManager;

    private void Resetear()
    {
        PjScript.Resetear();
    }
}
