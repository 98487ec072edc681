/*
 * Fills the credits screen's Text elements in the saved language and starts the exit transition on
 * request. Start calls SetLanguage, which also sets this object's AudioSource volume, and
 * ExitButton plays that same source.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsManager : MonoBehaviour
{
    public Text[] Title;
    public Animator Transition;

    void Start()
    {
        SetLanguage();
    }

    void SetLanguage()
    {
        // PlayerPrefs.GetFloat returns 0 for a missing key, so these effects stay silent until a
        // volume has been saved.
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");

        // Language 0 selects English and any other stored value gets Spanish. Title needs at least
        // six entries.
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            Title[0].text = "Credits";
            Title[1].text = "Credits";
            Title[2].text = "Game made by\r\nJordan Reyes";
            Title[3].text = "A brightleaf studio game";
            Title[3].fontSize = 30;
            Title[4].text = "Music of levels by\r\nAlex Moreno";
            Title[5].text = "Ending song by\r\nSam Carter";
        }
        else
        {
            Title[0].text = "Creditos";
            Title[1].text = "Creditos";
            Title[2].text = "Juego hecho por\r\nJordan Reyes";
            Title[3].text = "Un juego de Brightleaf Studio";
            Title[3].fontSize = 27;
            Title[4].text = "Musica de niveles por\r\nAlex Moreno";
            Title[5].text = "Cancion final por\r\nSam Carter";
        }
    }

    public void ExitButton()
    {
        GetComponent<AudioSource>().Play();
        Transition.SetBool("Transition", true);
    }
}
