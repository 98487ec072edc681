/*
 * Handles the first-launch language choice. Start fixes resolution and frame rate and jumps to
 * MainMenu once FirstTimePlaying is 1. Each language button saves its choice and then calls
 * Transicionar, which seeds default flags and volumes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageManager : MonoBehaviour
{
    public Animator ScreenTransition;

    void Start()
    {
        // Width is height divided by 1.8 and truncated; for example, a height of 1920 gives a
        // width of 1066, in full screen.
        Screen.SetResolution((int)(Screen.height / 1.8f), Screen.height, true);
        Application.targetFrameRate = 60;
        PlayerPrefs.SetFloat("TimeNextAd", 0);

        // Transicionar writes this flag, so every later launch skips the picker.
        if (PlayerPrefs.GetInt("FirstTimePlaying") == 1)
        {
            SceneManager.LoadScene("MainMenu");
        }        
    }
    
    public void EnglishButton()
    {
        PlayerPrefs.SetInt("Language", 0);
        Transicionar();
    }
    public void SpanishButton()
    {
        PlayerPrefs.SetInt("Language", 1);
        Transicionar();
    }
    void Transicionar()
    {
        PlayerPrefs.SetInt("HayAds", 1);
        PlayerPrefs.SetInt("Lvl1Unlocked", 1);
        PlayerPrefs.SetInt("FirstTimePlaying", 1);

        GetComponent<AudioSource>().Play();
        PlayerPrefs.SetFloat("MusicVolume", 1);
        PlayerPrefs.SetFloat("SfxVolume", 1);
        ScreenTransition.SetBool("Transition", true);
    }
}
