/*
 * Runs the level-select menu: the character stands on one of a row of lanes, arrow keys or
 * on-screen buttons step it one lane left or right, and the play action either starts the screen
 * transition or plays an error sound and shows the unlock condition. Start rebuilds labels,
 * records and locks from PlayerPrefs, and restores the lane, camera position and camera-follow
 * flag from static fields that PlayButton writes before leaving. A press starts the MoverPersonaje
 * coroutine, and the Moving flag blocks further presses until it ends, so only one step runs at a
 * time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    private SpriteRenderer myRenderer;
    private SpriteRenderer CarrilSprite;

    private Shader shaderGUItext;
    private Shader shaderSpritesDefault;

    public AudioClip OkSound;
    public AudioClip ErrorSound;

    /// <summary>
    /// Resting colours for lane sprites: when the character leaves a lane, MoverPersonaje gives it
    /// Color1 if its child index is even and Color2 if odd.
    /// </summary>
    private Color Color1 = new Color(1f, 0f, 0.8588f);
    private Color Color2 = new Color(0.7176f, 0f, 0.6235f);

    public Text ButtonTxt;
    public Text[] Records;
    public GameObject[] Conditions;
    /// <summary>
    /// Static, so the value outlives this component and the next Start restores it; PlayButton
    /// writes it just before the transition.
    /// </summary>
    static public int CarrilMenu;

    /// <summary>
    /// The camera pivot's start position on first load; after that, the position PlayButton saved.
    /// </summary>
    static public Vector3 CameraMenuPosition = new Vector3(7.16f, -0.08f, -60);
    static public bool CameraChildMenu = false;

    public Animator ScreenTransition;
    public SpriteRenderer ButtonRight;
    public SpriteRenderer ButtonLeft;
    public Transform Personaje;
    public Transform CameraPivot;
    public Transform Mapa;

    public GameObject[] Candando;
    public GameObject[] LevelsName;

    /// <summary>
    /// X position of each lane by index; the press handlers keep CarrilActual between 0 and 6, and
    /// a step reads the neighbour one index up or down.
    /// </summary>
    public float[] Carriles;
    public float Speed;
    public int CarrilActual;

    /// <summary>
    /// True from a press until MoverPersonaje ends; while set, further presses start no new step.
    /// </summary>
    bool Moving;
    bool Right;
    /// <summary>
    /// Whether the camera pivot should be a child of the character so the camera follows it;
    /// CameraChildChange sets it and MoverPersonaje reads it.
    /// </summary>
    bool CameraChild;


    void Start()
    {
        // Reset to normal speed because the step relies on WaitForSeconds and Time.deltaTime,
        // which both stop advancing when timeScale is 0.
        Time.timeScale = 1;

        // SetLanguage hides every record, so it must run before SetRecord, which shows the ones
        // for unlocked levels.
        SetLanguage();
        SetRecord();

        // PlayerPrefs.GetFloat returns 0 when the key was never saved, which mutes both sources.
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        Personaje.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");

        // Restores the lane saved by the last PlayButton call, or 0 on first load, and snaps the
        // character to that lane's x.
        CarrilActual = CarrilMenu;
        Personaje.position = new Vector2(Carriles[CarrilMenu], 1.22f);
        CameraPivot.transform.position = CameraMenuPosition;
        CameraChild = CameraChildMenu;

        LevelUnlockeds();

        myRenderer = Personaje.GetComponent<SpriteRenderer>();

        // Both shaders are looked up once here; PersonajeBlanco and PersonajeNormalColor swap
        // between them.
        shaderGUItext = Shader.Find("GUI/Text Shader");
        shaderSpritesDefault = Shader.Find("Sprites/Default");
    }

    void Update()
    {
        // Arrow keys go through the same handlers as the on-screen buttons, with the same guards.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            RightButtonPressed();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            LeftButtonPressed();
        }
    }

    void LevelUnlockeds()
    {
        // Level 4 becomes unlocked, and stays so in PlayerPrefs, once all three achievement flags
        // are 1.
        if (PlayerPrefs.GetInt("Lvl4Unlocked") == 0 && PlayerPrefs.GetInt("Achievement1") == 1 && PlayerPrefs.GetInt("Achievement2") == 1 && PlayerPrefs.GetInt("Achievement3") == 1)
        {
            PlayerPrefs.SetInt("Lvl4Unlocked", 1);
        }

        // Levels 2 to 4 map to Candando entries 0 to 2; for example Lvl3Unlocked equal to 1
        // deactivates Candando[1].
        for (int i = 2; i < 5; i++)
        {
            if (PlayerPrefs.GetInt("Lvl" + i + "Unlocked") == 1)
            {
                Candando[i - 2].SetActive(false);
            }
        }
    }

    void SetLanguage()
    {
        // Language 0, which is also the value when the key is missing, selects English; any other
        // value selects Spanish.
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    // Each level entry's first two child texts both get the same label.
                    LevelsName[i].transform.GetChild(j).GetComponent<Text>().text = "Level\r\n" + (i + 1);
                }
            }
            Conditions[0].GetComponent<Text>().text = "Reach 30\r\nseconds in\r\nlevel 1\r\nto unlock";
            Conditions[1].GetComponent<Text>().text = "Reach 25\r\nseconds in\r\nlevel 2\r\nto unlock";
            Conditions[2].GetComponent<Text>().text = "Complete the\r\nfirst three\r\nachievements\r\nto unlock";

            ButtonTxt.text = "Select";
            for (int i = 0; i < 4; i++)
            {
                Records[i].text = "Your record";
                Records[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    LevelsName[i].transform.GetChild(j).GetComponent<Text>().text = "Nivel\r\n" + (i + 1);
                }
            }
            Conditions[0].GetComponent<Text>().text = "Llega a 30\r\nsegundos en\r\nel nivel 1 para\r\ndesbloquear";
            Conditions[1].GetComponent<Text>().text = "Llega a 25\r\nsegundos en\r\nel nivel 2 para\r\ndesbloquear";
            Conditions[2].GetComponent<Text>().text = "Completa los\r\nprimeros 3\r\nlogros para\r\ndesbloquear";

            ButtonTxt.text = "Seleccionar";
            for (int i = 0; i < 4; i++)
            {
                Records[i].text = "Tu record";
                Records[i].gameObject.SetActive(false);
            }
        }
    }

    void SetRecord()
    {
        // Level i's record sits in Records[i - 1]; only unlocked levels have theirs shown.
        for(int i = 1;i < 5;i++) 
        {
            if (PlayerPrefs.GetInt("Lvl" + i + "Unlocked") == 1)
            {
                Records[i-1].gameObject.SetActive(true);
                if (PlayerPrefs.GetInt("Lvl" + i + "SegRecord") == 0 && PlayerPrefs.GetInt("Lvl" + i + "MsRecord") == 0)
                {
                    Records[i - 1].transform.GetChild(0).GetComponent<Text>().text = "00:00";
                }
                else
                {
                    // The parts are joined without padding, so 12 seconds and 5 ms reads 12:5.
                    Records[i-1].transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetInt("Lvl" + i + "SegRecord")
                        + ":" + PlayerPrefs.GetInt("Lvl" + i + "MsRecord");
                }
            }
        }
    }

    /// <summary>
    /// One lane step: set camera following, flash the character white, play particles and sound,
    /// slide until passing the next lane's x, snap onto it, then restore colour, clear Moving,
    /// detach the camera and recolour the lanes.
    /// </summary>
    IEnumerator MoverPersonaje()
    {
        CameraChildChange();

        // CameraChildChange acts only at lanes 1 and 5; for other steps the pivot is re-attached
        // from the stored flag, because every step ends by detaching it.
        if (CameraChild)
        {
            CameraPivot.transform.parent = Personaje;
            CameraChild = true;
        }

        PersonajeBlanco();
        // The white flash shows alone for 0.1 seconds before the slide begins.
        yield return new WaitForSeconds(0.1f);
        Personaje.GetChild(0).GetComponent<ParticleSystem>().Play();
        Personaje.GetComponent<AudioSource>().Play();
        if (Right)
        {
            Camera.main.GetComponent<Animator>().SetBool("Right", true);
            do
            {
                Personaje.Translate(Speed * Time.deltaTime, 0, 0);
                yield return null;
            } while (Personaje.position.x < Carriles[CarrilActual + 1]);
            Personaje.position = new Vector2(Carriles[CarrilActual + 1], 1.22f);
            CarrilActual++;
        }
        else
        {
            Camera.main.GetComponent<Animator>().SetBool("Left", true);
            do
            {
                Personaje.Translate(-Speed * Time.deltaTime, 0, 0);
                yield return null;
            } while (Personaje.position.x > Carriles[CarrilActual - 1]);
            Personaje.position = new Vector2(Carriles[CarrilActual - 1], 1.22f);
            CarrilActual--;
        }

        PersonajeNormalColor();
        Moving = false;

        Camera.main.GetComponent<Animator>().SetBool("Right", false);
        Camera.main.GetComponent<Animator>().SetBool("Left", false);

        CameraPivot.transform.parent = null;

        // Scale is reset after detaching, as CameraChildChange also does.
        CameraPivot.transform.localScale = new Vector3(1, 1, 1);
        // Lanes are children of Mapa in lane order; the new lane is marked by lowering its current
        // blue by 0.392.
        CarrilSprite = Mapa.GetChild(CarrilActual).GetComponent<SpriteRenderer>();
        CarrilSprite.color = new Color(CarrilSprite.color.r, CarrilSprite.color.g, CarrilSprite.color.b - 0.392f);

        // The lane just left gets its resting colour by parity: stepping right from 2 to 3 gives
        // child 2 Color1; stepping left from 3 to 2 gives child 3 Color2.
        if (Right)
        {
            if((CarrilActual-1) % 2 == 0)
            {
                Mapa.GetChild(CarrilActual - 1).GetComponent<SpriteRenderer>().color = Color1;
            }
            else
            {
                Mapa.GetChild(CarrilActual - 1).GetComponent<SpriteRenderer>().color = Color2;
            }
        }
        else
        {
            if ((CarrilActual + 1) % 2 == 0)
            {
                Mapa.GetChild(CarrilActual + 1).GetComponent<SpriteRenderer>().color = Color1;
            }
            else
            {
                Mapa.GetChild(CarrilActual + 1).GetComponent<SpriteRenderer>().color = Color2;
            }
        }
    }

    /// <summary>
    /// Leaving lane 1 rightward or lane 5 leftward attaches the pivot to the character; leaving
    /// lane 1 leftward or lane 5 rightward detaches it and sets scale to 1, so the camera stays
    /// fixed at the outer lanes. Other lanes leave the flag unchanged.
    /// </summary>
    void CameraChildChange()
    {
        if(CarrilActual == 1)
        {
            if (Right)
            {
                CameraPivot.transform.parent = Personaje;
                CameraChild = true;
            }
            else
            {
                CameraPivot.transform.parent = null;
                CameraPivot.transform.localScale = new Vector3(1, 1, 1);
                CameraChild = false;
            }
        }
        else if (CarrilActual == 5)
        {
            if (Right)
            {
                CameraPivot.transform.parent = null;
                CameraPivot.transform.localScale = new Vector3(1, 1, 1);
                CameraChild = false;
            }
            else
            {
                CameraPivot.transform.parent = Personaje;
                CameraChild = true;
            }
        }
    }

    void PersonajeBlanco()
    {
        // During the step the sprite uses the GUI text shader with white colour;
        // PersonajeNormalColor puts Sprites/Default back.
        myRenderer.material.shader = shaderGUItext;
        myRenderer.color = Color.white;
    }

    void PersonajeNormalColor()
    {
        myRenderer.material.shader = shaderSpritesDefault;
        myRenderer.color = Color.white;
    }

    public void LeftButtonPressed()
    {
        // Right is set only when a move starts, since MoverPersonaje reads it until the step ends.
        if (CarrilActual > 0)
        {
            if (!Moving)
            {
                Right = false;
                StartCoroutine(MoverPersonaje());
                // The button turns grey on press; ButtonNormalColor sets both buttons back to
                // white.
                ButtonLeft.color = new Color(0.47f, 0.47f, 0.47f);
                // Hides any unlock condition PlayButton showed, since the character is leaving
                // that lane.
                DesactivarCondiciones();
            }
            // Set even when a step is already running; MoverPersonaje clears it at the end.
            Moving = true;
        }
    }

    public void RightButtonPressed()
    {
        // Upper bound 6 keeps the step's target index CarrilActual + 1 at most 6.
        if (CarrilActual < 6)
        {
            if (!Moving)
            {
                Right = true;
                StartCoroutine(MoverPersonaje());
                ButtonRight.color = new Color(0.47f, 0.47f, 0.47f);
                DesactivarCondiciones();
            }
            Moving = true;
        }
    }

    void DesactivarCondiciones()
    {
        for (int i = 0; i < 3; i++)
        {
            Conditions[i].GetComponent<Text>().enabled = false;
        }
    }

    public void ButtonNormalColor()
    {
        ButtonRight.color = new Color(1, 1, 1);
        ButtonLeft.color = new Color(1, 1, 1);
    }

    public void PlayButton()
    {
        // Saves lane, pivot position and follow flag into the statics that Start reads on the next
        // menu load, plays the OK sound and starts the transition animation.
        void Transicionar()
        {
            CarrilMenu = CarrilActual;
            CameraMenuPosition = CameraPivot.transform.position;
            CameraChildMenu = CameraChild;
            GetComponent<AudioSource>().clip = OkSound;
            GetComponent<AudioSource>().Play();
            ScreenTransition.SetBool("Transition", true);
        }

        void ErrorSoundPlay()
        {
            GetComponent<AudioSource>().clip = ErrorSound;
            GetComponent<AudioSource>().Play();
        }

        // Lane 0 and lanes above 3 always proceed; lanes 1 to 3 need level lane+1 unlocked,
        // otherwise they show Conditions[lane - 1] with the error sound, e.g. lane 2 checks
        // Lvl3Unlocked and shows Conditions[1].
        if (CarrilActual > 3)
        {
            Transicionar();
            return;
        }
        else
        {
            switch (CarrilActual)
            {
                case 0:
                    Transicionar();
                    break;
                case 1:
                    if (PlayerPrefs.GetInt("Lvl2Unlocked") == 1)
                    {
                        Transicionar();
                    }
                    else
                    {
                        Conditions[0].GetComponent<Text>().enabled = true;
                        ErrorSoundPlay();
                    }
                    break;
                case 2:
                    if (PlayerPrefs.GetInt("Lvl3Unlocked") == 1)
                    {
                        Transicionar();
                    }
                    else
                    {
                        Conditions[1].GetComponent<Text>().enabled = true;
                        ErrorSoundPlay();
                    }
                    break;
                case 3:
                    if (PlayerPrefs.GetInt("Lvl4Unlocked") == 1)
                    {
                        Transicionar();
                    }
                    else
                    {
                        Conditions[2].GetComponent<Text>().enabled = true;
                        ErrorSoundPlay();
                    }
                    break;
            }
        }

    }
}
