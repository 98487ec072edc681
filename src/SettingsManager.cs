/*
 * Settings screen that keeps the music volume, the effects volume and the interface language in
 * PlayerPrefs. Start applies the stored values to the sliders and audio sources. The slider
 * handlers write each new value back and play a tick at that volume as a preview. The language
 * buttons store 0 for English or 1 for Spanish, then relabel the screen. ExitButton only plays a
 * sound and sets the transition animator; no scene is loaded here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SettingsManager : MonoBehaviour
{
    public Text[] Textos;
    public Slider MusicBar;
    public Slider SfxBar;
    public Animator Transition;
    public AudioSource Tick;
    public AudioSource TickMusic;
    public Image ButtonEnglish;
    public Image ButtonSpanish;
    public AudioClip ExitSound;
    public AudioClip ButtonSound;

    // Start is called before the first frame update
    void Start()
    {
        SetLanguage();
        MusicBar.value = PlayerPrefs.GetFloat("MusicVolume");
        SfxBar.value = PlayerPrefs.GetFloat("SfxVolume");
        TickMusic.volume = PlayerPrefs.GetFloat("MusicVolume");
        Tick.volume = PlayerPrefs.GetFloat("SfxVolume");
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
    }

    /// <summary>
    /// Saves the slider value first and then reads it back, so the preview tick plays at the stored
    /// volume.
    /// </summary>
    public void SetMusicVolume()
    {
        PlayerPrefs.SetFloat("MusicVolume", MusicBar.value);
        TickMusic.volume = PlayerPrefs.GetFloat("MusicVolume");
        TickMusic.Play();
    }

    public void SetSfxVolume()
    {
        PlayerPrefs.SetFloat("SfxVolume", SfxBar.value);
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        Tick.volume = PlayerPrefs.GetFloat("SfxVolume");
        Tick.Play();
    }

    public void SpanishButton()
    {
        PlayerPrefs.SetInt("Language", 1);
        SetLanguage();
        GetComponent<AudioSource>().clip = ButtonSound;
        GetComponent<AudioSource>().Play();
    }

    public void EnglishButton()
    {
        PlayerPrefs.SetInt("Language", 0);
        SetLanguage();
        GetComponent<AudioSource>().clip = ButtonSound;
        GetComponent<AudioSource>().Play();
    }

    public void ExitButton()
    {
        GetComponent<AudioSource>().clip = ExitSound;
        GetComponent<AudioSource>().Play();
        Transition.SetBool("Transition", true);
    }

    /// <summary>
    /// Textos needs at least four entries: two title labels, then the music and effects labels. The
    /// selected language's button is greyed to 0.53 and the other is set to white.
    /// </summary>
    void SetLanguage()
    {
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            Textos[0].text = "Settings";
            Textos[1].text = "Settings";
            Textos[2].text = "Music";
            Textos[3].text = "Sfx";
            ButtonEnglish.color = new Color(.53f, .53f, .53f);
            ButtonSpanish.color = new Color(1, 1, 1);
        }
        else
        {
            Textos[0].text = "Configuracion";
            Textos[1].text = "Configuracion";
            Textos[2].text = "Musica";
            Textos[3].text = "Efectos";
            ButtonSpanish.color = new Color(.53f, .53f, .53f);
            ButtonEnglish.color = new Color(1, 1, 1);
        }
    }
}
