/*
 * Builds the achievements screen. Start writes the texts in the saved language, sets the effects
 * volume and removes the lock object of each earned achievement. Exit plays the button sound and
 * starts the transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LogrosManager : MonoBehaviour
{
    public GameObject[] Candados;
    public Animator Transition;

    public Text[] Texts;

    void Start()
    {
        SetLanguage();

        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        // Checks Achievement1 through Achievement5, so Candados needs five entries. Index i−1
        // pairs achievement 1 with Candados[0]. An earned achievement destroys its lock object.
        for (int i = 1; i < 6; i++)
        {
            if (PlayerPrefs.GetInt("Achievement"+i) == 1)
            {
                Destroy(Candados[i-1]);
            }
        }
    }

    public void Exit()
    {
        Transition.SetBool("Transition", true);
        GetComponent<AudioSource>().Play();
    }

    void SetLanguage()
    {
        // Language 0 is English and anything else is Spanish. Texts needs twelve entries: two
        // titles, then a name and description for each of five achievements.
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            Texts[0].text = "Achievements";
            Texts[1].text = "Achievements";
            Texts[2].text = "-The crazed";
            Texts[3].text = "reach 35 seconds in level 1";
            Texts[4].text = "-The best";
            Texts[5].text = "reach 35 seconds in level 2";
            Texts[6].text = "-From another planet";
            Texts[7].text = "reach 35 seconds in level 3";
            Texts[8].text = "-probably impossible";
            Texts[9].text = "reach 25 seconds in level 4";
            Texts[10].text = "-The perfectionist";
            Texts[11].text = "Complete all achievements";
        }
        else
        {
            Texts[0].text = "Logros";
            Texts[1].text = "Logros";
            Texts[2].text = "-El loco";
            Texts[3].text = "Llega a 35 segundos en el nivel 1";
            Texts[4].text = "-El mejor";
            Texts[5].text = "Llega a 35 segundos en el nivel 2";
            Texts[6].text = "-De otro planeta";
            Texts[7].text = "Llega a 35 segundos en el nivel 3";
            Texts[8].text = "-Probablemente imposible";
            Texts[9].text = "Llega a 25 segundos en el nivel 4";
            Texts[10].text = "-El perfeccionista";
            Texts[11].text = "Completa todos los logros";

            // Only the Spanish branch moves these objects. Candados[3] uses a world position,
            // while the two title texts use local positions.
            Candados[3].transform.position = new Vector2(11.5f, -3.44f);
            Texts[0].transform.localPosition = new Vector2(15.0f, 231.0f);
            Texts[1].transform.localPosition = new Vector2(13.69f, 233.5f);
        }
    }
}
