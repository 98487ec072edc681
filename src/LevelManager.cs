/*
 * Drives one level: a running clock on two Text fields, a looping color flash on the map sprite,
 * pause and resume, and PlayerPrefs writes for records, unlocks and achievements, with keys built
 * from ActualLevel. Update ticks the flash and the clock every frame. PauseSystem freezes time,
 * and Resume restores it through Reanudar after a short real-time wait. ExitButton runs the three
 * checks before the transition, so they read the clock as it stood when the player left.
 * GetRealRandom returns ints that never come up three times in a row.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    //Conexion de Codigos
    public PersonajeController PjScript;

    //Sonidos
    public AudioClip ButtonSound;
    public AudioClip ExitSound;

    //Conexion de animaciones
    public Animator PauseMenu;
    public Animator ScreenTransition;
    
    //Conexion de UI
    public Text Seg;
    public Text Ms;

    public Text AchievementTxt;
    public Text NewRecordTxt;
    public Text SpeedUpTxt;
    public Text LevelUnlockedTxt;

    public Text PauseTxt;
    public Text PauseShadowTxt;
    public Text ContinueTxt;
    public Text ContinueShadowTxt;
    public Text ExitTxt;
    public Text ExitShadowTxt;

    //Efecto parpadeo de color habitacion
    public SpriteRenderer MapSprite;
    public Color FromColor;
    public Color ToColor;

    //Variables de nivel
    public int ActualLevel;
    public int LevelGoal;
    public int LevelAchievement;

    //Ajustar velocidad del parpadeo
    public float LerpSpeed;
    float ActualLerp;

    //Ajustar el cronometro
    float ActualTime;
    public float Milisegundos;
    public float Segundos;

    //Ajustar tiempo anuncio
    public float TimeToNextAd;

    public bool ShowAd;

    /// <summary>
    /// Gates the clock in Puntuacion. PauseSystem clears it, and Reanudar sets it again.
    /// </summary>
    public bool Habilitado = true;

    //Anotar puntaje
    public string SegRecordTxt;
    public string MsRecordTxt;

    public AudioSource LevelMusic;

    /// <summary>
    /// State kept between GetRealRandom calls: the last value returned and how many times in a row
    /// it has just repeated.
    /// </summary>
    int RandomObstacle;
    int RandomAnterior;
    int RandomRepeat;


    void Start()
    {
        // The animator's Pause float stays 0 until Init sets it to 1 after 0.1 scaled seconds.
        ScreenTransition.SetFloat("Pause", 0f);
        StartCoroutine(Init());

        // The first child must carry an AudioSource, which is used as the music track.
        LevelMusic = transform.GetChild(0).GetComponent<AudioSource>();

        SetLanguage();

        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        LevelMusic.volume = PlayerPrefs.GetFloat("MusicVolume");
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.1f);
        ScreenTransition.SetFloat("Pause", 1f);
    }

    void Update()
    {
        ParpadearColor();
        Puntuacion();
    }
    
    public void PauseSystem()
    {
        // Pausing is refused while PjScript reports MostrandoTitulos. Setting timeScale to 0 makes
        // deltaTime 0, so the color flash freezes as well as the clock.
        if (PjScript.MostrandoTitulos ==false)
        {
            LevelMusic.Pause();
            GetComponent<AudioSource>().clip = ButtonSound;
            GetComponent<AudioSource>().Play();
            PauseMenu.SetBool("MenuOn", true);
            Habilitado = false;
            Time.timeScale = 0;
        }
    }    
    public void Resume()
    {
        PauseMenu.SetBool("MenuOn", false);
        StartCoroutine(Reanudar());
        GetComponent<AudioSource>().clip = ButtonSound;
        GetComponent<AudioSource>().Play();
    }

    IEnumerator Reanudar()
    {
        // Realtime wait, because a scaled WaitForSeconds would never finish while timeScale is
        // still 0.
        yield return new WaitForSecondsRealtime(0.2f);
        Habilitado = true;
        Time.timeScale = 1;
        LevelMusic.UnPause();
    }

    public void ExitButton()
    {
        // The three checks read Segundos and Milisegundos as Puntuacion last wrote them. The clock
        // is frozen if the pause menu is open.
        IsNewRecord();
        IsLevelUnlocked();
        IsAchievement();
        ScreenTransition.SetBool("Transition", true);
        GetComponent<AudioSource>().clip = ExitSound;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// Zeroes the clock. Puntuacion resumes counting from 0 on the next unpaused frame.
    /// </summary>
    public void ResetTime()
    {
        ActualTime = 0;
        Milisegundos = 0;
        Segundos = 0;
    }

    void SetLanguage()
    {
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            PauseTxt.text = "Pause";
            PauseShadowTxt.text = "Pause";
            ContinueTxt.text = "Continue";
            ContinueShadowTxt.text = "Continue";
            ExitTxt.text = "Exit";
            ExitShadowTxt.text = "Exit";

            AchievementTxt.text = "Achievement\r\nUnlocked!";
            NewRecordTxt.text = "New Record!";
            SpeedUpTxt.text = "Speed Up!";

            // Only levels 1 to 3 set LevelUnlockedTxt. For any other ActualLevel it keeps the text
            // it already had.
            switch (ActualLevel)
            {
                case 1: LevelUnlockedTxt.text = "Level 2\r\nUnlocked!"; break;
                case 2: LevelUnlockedTxt.text = "Level 3\r\nUnlocked!"; break;
                case 3: LevelUnlockedTxt.text = "Level 4\r\nUnlocked"; break;
            }
        }
        else
        {
            PauseTxt.text = "Pausa";
            PauseShadowTxt.text = "Pausa";
            ContinueTxt.text = "Continuar";
            ContinueShadowTxt.text = "Continuar";
            ExitTxt.text = "Salir";
            ExitShadowTxt.text = "Salir";

            AchievementTxt.text = "Logro\r\n Desbloqueado!";
            NewRecordTxt.text = "Nuevo Record!";
            SpeedUpTxt.text = "Acelera!";

            switch (ActualLevel)
            {
                case 1: LevelUnlockedTxt.text = "Nivel 2\r\n Desbloqueado!"; break;
                case 2: LevelUnlockedTxt.text = "Nivel 3\r\n Desbloqueado!"; break;
                case 3: LevelUnlockedTxt.text = "Nivel 4\r\nDesbloqueado!"; break;
            }
        }
    }
    
    /// <summary>
    /// Sawtooth, not ping-pong: t climbs by LerpSpeed per second and snaps back to 0 once it
    /// reaches 1. With LerpSpeed 2, one fade from FromColor to ToColor takes about 0.5 s.
    /// </summary>
    void ParpadearColor()
    {
        MapSprite.color = Color.Lerp(FromColor, ToColor, ActualLerp);
        if (ActualLerp < 1)
        {
            ActualLerp += LerpSpeed * Time.deltaTime;
        }
        else
        {
            ActualLerp = 0;
        }
    }

    void Puntuacion()
    {
        if (Habilitado)
        {
            ActualTime += Time.deltaTime;
            Segundos = (int)(ActualTime);
            // Maps the fractional second onto 0 to 59 with integer arithmetic. For example, at 3.5
            // s the fraction 0.5 becomes 50, then 50 × 60 / 100 = 30, so the display shows "3:"
            // and "30".
            Milisegundos = (int)((ActualTime % 1) * 100) * 60 / 100;
            Ms.text = "" + Milisegundos;
            Seg.text = "" + Segundos + ":";
        }
    }

    public bool IsNewRecord()
    {
        bool NewRecord = false;

        void ActualizarRecord()
        {
            PlayerPrefs.SetInt(SegRecordTxt, (int)Segundos);
            PlayerPrefs.SetInt(MsRecordTxt, (int)Milisegundos);
            NewRecord = true;
        }

        SegRecordTxt = "Lvl" + ActualLevel + "SegRecord";
        MsRecordTxt = "Lvl" + ActualLevel + "MsRecord";

        // Stored record values are compared seconds first, then the sub-second part on a tie.
        // Missing keys read as 0. Example: a stored 12 and 30 against a run of 12 and 45 saves 12
        // and 45.
        if (Segundos == PlayerPrefs.GetInt(SegRecordTxt))
        {
            if (Milisegundos > PlayerPrefs.GetInt(MsRecordTxt))
            {
                ActualizarRecord();
            }
        }
        else if (Segundos > PlayerPrefs.GetInt(SegRecordTxt))
        {
            ActualizarRecord();
        }

        // Resets GetRealRandom's repeat tracking, so the next draw starts a fresh run unless it
        // equals 50.
        RandomAnterior = 50;
        RandomRepeat = 0;

        return NewRecord;
    }
    public bool IsLevelUnlocked()
    {
        bool NewLevel = false;

        // Writes only when the next level's flag is still 0. The method returns true only if this
        // call unlocked it. Example: ActualLevel 2, LevelGoal 20 and 23 s set Lvl3Unlocked.
        if (PlayerPrefs.GetInt("Lvl" + (ActualLevel + 1) + "Unlocked") == 0)
        {
            if (Segundos >= LevelGoal)
            {
                PlayerPrefs.SetInt("Lvl" + (ActualLevel + 1) + "Unlocked", 1);
                NewLevel = true;
            }
        }

        return NewLevel;
    }
    public bool IsAchievement()
    {
        bool NewAchievement = false;

        // The achievement is awarded once per level. Segundos must reach LevelAchievement, and the
        // method returns true only on the call that sets the flag.
        if (PlayerPrefs.GetInt("Achievement" + ActualLevel) == 0)
        {
            if (Segundos >= LevelAchievement)
            {
                PlayerPrefs.SetInt("Achievement" + ActualLevel, 1);
                NewAchievement = true;
            }
        }

        return NewAchievement;
    }

    /// <summary>
    /// Random.Range excludes To. A value that repeats twice in a row pushes RandomRepeat to 2, and
    /// the next draw is redone until it differs. The range must hold at least two values for that
    /// loop to end.
    /// </summary>
    public int GetRealRandom(int From, int To)
    {
        RandomObstacle = Random.Range(From, To);

        if (RandomObstacle == RandomAnterior)
        {
            RandomRepeat++;

            if (RandomRepeat == 2)
            {
                do
                {
                    RandomObstacle = Random.Range(From, To);
                } while (RandomObstacle == RandomAnterior);
                
                RandomRepeat = 0;
            }
        }
        else
        {
            RandomRepeat = 0;
        }

        RandomAnterior = RandomObstacle;

        return RandomObstacle; 
    }
}
