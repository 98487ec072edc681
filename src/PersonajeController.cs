/*
 * Drives a player that dashes between the lane positions in Carriles, stays there while the key is
 * held, returns to its starting lane, and runs the death, record and ending sequences. Arrow keys
 * or the public button methods call IniciarRightDash or IniciarLeftDash, which start the
 * MoverPersonaje coroutine. That coroutine moves the player, waits out the hold, starts the return
 * leg itself, and unlocks input only after the return. CanMove, IsReturning, StayTime and
 * TotalDesp are shared by every leg, so a new dash is refused until the current cycle ends.
 * Obstacle collisions start Morir or EndGame, and Resetear undoes what they change before a new
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PersonajeController : MonoBehaviour
{
    /// <summary>
    /// Sprite whose shader is swapped between the two shaders below to flash the player white.
    /// </summary>
    private SpriteRenderer myRenderer;
    private Shader shaderGUItext;
    private Shader shaderSpritesDefault;

    public AudioClip DeathSound;
    public AudioClip DashSound;
    public AudioClip RecordSound;
    public LevelManager LvlScript;
    public GameObject MapScript;
    /// <summary>
    /// X positions of the lanes, indexed by CarrilActual; the dash checks keep that index within 0
    /// to 2.
    /// </summary>
    public float[] Carriles;
    public float DashSpeed;
    public float ReturnSpeed;
    /// <summary>
    /// Longest time, in seconds, the player may stay in the side lane while the dash key is held
    /// before returning.
    /// </summary>
    public float MaxStay;

    public ParticleSystem DashParticles;
    public ParticleSystem DeathEffect;
    public ParticleSystem PropulEffect;
    public Animator CameraAnim;
    public Animator RecordTxt;
    public Animator PorcentajeTxt;
    public Animator DeathScreen;
    public Animator LvlUnlockText;
    public Animator AchievementsUnlocked;
    public Animator NextLvlAt;

    /// <summary>
    /// Horizontal distance of the current leg, measured when it starts; TotalDesp accumulates
    /// toward it.
    /// </summary>
    private float DistX;
    private float TotalDesp;
    private float StayTime;
    /// <summary>
    /// Time.time of the last press, set even when the dash is refused, so CoyoteTime can replay a
    /// press made shortly before a cycle ends.
    /// </summary>
    private float TimePressed;
    private float VelTitles;
    /// <summary>
    /// Counts MoverPersonaje legs in the current cycle: 1 during the outbound dash, 2 during the
    /// return, and reset to 0 when the return finishes.
    /// </summary>
    private int IsReturning;

    public int CarrilActual;
    public int CarrilDefault;
    /// <summary>
    /// Set while inside an Invert or EndInvert trigger; swaps which direction each button dashes.
    /// </summary>
    public bool Inverted;
    /// <summary>
    /// Written by other code; EndGame keeps accelerating the map until it turns true.
    /// </summary>
    public bool AllObjectsOut;
    public bool MostrandoTitulos;
    /// <summary>
    /// Handle of the running dash coroutine, kept so a new dash or a death can stop it.
    /// </summary>
    private IEnumerator CambiarCarril;

    /// <summary>
    /// False from the start of a dash until its return finishes, and after death or the ending;
    /// dash requests are ignored while it is false.
    /// </summary>
    private bool CanMove = true;
    /// <summary>
    /// Direction of the last press, read by CoyoteTime to replay it.
    /// </summary>
    private bool RightPressed;
    /// <summary>
    /// Hold flags read by the stay loop in MoverPersonaje; releasing either key clears both.
    /// </summary>
    private bool RightButtonPressed;
    private bool LeftButtonPressed;
    private bool LevelUnlocked;
    private bool NewAchievement;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("SfxVolume");
        // Gives CambiarCarril an iterator that is never started, so the first dash's StopCoroutine
        // receives an iterator instead of null.
        CambiarCarril = MoverPersonaje(10f, 10f, -1);
        myRenderer = GetComponent<SpriteRenderer>();
        // GUI/Text Shader draws the sprite as a flat shape in the renderer color, which gives the
        // white flash; Sprites/Default is the normal look.
        shaderGUItext = Shader.Find("GUI/Text Shader");
        shaderSpritesDefault = Shader.Find("Sprites/Default");
    }

    // Update is called once per frame
    void Update()
    {
        // Arrow keys call the same public methods as any other caller, so keyboard and external
        // input follow one path.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            RightButton();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            LeftButton();
        }
        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            SoltarDerecha();
        }
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            SoltarIzquierda();
        }
    }

    /// <summary>
    /// Dashes right, or left while Inverted, and records the press time and direction for
    /// CoyoteTime. The hold flag set matches the dash direction rather than the key, so the stay
    /// loop tests the right flag after inversion.
    /// </summary>
    public void RightButton()
    {
        if (Inverted == false)
        {
            IniciarRightDash();
            TimePressed = Time.time;
            RightPressed = true;
            RightButtonPressed = true;
        }
        else
        {
            IniciarLeftDash();
            TimePressed = Time.time;
            RightPressed = false;
            LeftButtonPressed = true;
        }
    }

    public void LeftButton()
    {
        if (Inverted == false)
        {
            IniciarLeftDash();
            TimePressed = Time.time;
            RightPressed = false;
            LeftButtonPressed = true;
        }
        else
        {
            IniciarRightDash();
            TimePressed = Time.time;
            RightPressed = true;
            RightButtonPressed = true;
        }
    }

    /// <summary>
    /// Releasing either side clears both hold flags, so the stay loop ends as soon as any held key
    /// is let go.
    /// </summary>
    public void SoltarIzquierda()
    {
        LeftButtonPressed = false;
        RightButtonPressed = false;
    }

    public void SoltarDerecha()
    {
        RightButtonPressed = false;
        LeftButtonPressed = false;
    }

    /// <summary>
    /// Starts a dash one lane to the right unless input is locked or the player is already in lane
    /// 2. The lane positions are read before CarrilActual is incremented, so from lane 1 the leg
    /// targets Carriles[2].
    /// </summary>
    private void IniciarRightDash()
    {
        if (CanMove == true && CarrilActual < 2)
        {
            StopCoroutine(CambiarCarril);
            CambiarCarril = MoverPersonaje(Carriles[CarrilActual], Carriles[CarrilActual + 1], 1);
            StartCoroutine(CambiarCarril);
            CarrilActual++;
        }
    }

    private void IniciarLeftDash()
    {
        if (CanMove == true && CarrilActual > 0)
        {
            StopCoroutine(CambiarCarril);
            CambiarCarril = MoverPersonaje(Carriles[CarrilActual], Carriles[CarrilActual- 1], -1);
            StartCoroutine(CambiarCarril);
            CarrilActual--;
        }
    }

    /// <summary>
    /// Runs one leg of a dash cycle. The outbound leg flashes white for 0.1 s, moves at DashSpeed
    /// until the lane is reached, waits while its hold flag stays set and StayTime is under
    /// MaxStay, then starts the opposite leg. The return leg finds IsReturning at 2, unlocks input
    /// and lets CoyoteTime replay a recent press.
    /// </summary>
    IEnumerator MoverPersonaje(float From, float To, int Direction)
    {
        IsReturning++;
        CanMove = false;
        // Distance is measured from the player's current x to the target lane.
        DistX = Mathf.Abs(To - transform.position.x);
        PersonajeBlanco();
        yield return new WaitForSeconds(0.1f);
        PersonajeNormalColor();

        if (Direction == 1)
        {
            CameraAnim.SetBool("Right", true);
        }
        else
        {
            CameraAnim.SetBool("Left", true);
        }
        DashParticles.Play();
        GetComponent<Animator>().SetBool("Dash", true);
        GetComponent<AudioSource>().Play();

        // Moves a fixed step each frame and snaps to To once the summed distance passes DistX.
        // Example: DistX 2.5, DashSpeed 50 and deltaTime 0.02 give 1 unit per frame; after the
        // third frame TotalDesp is 3, the player snaps to To and the loop ends.
        do
        {
            transform.Translate(DashSpeed * Time.deltaTime * Direction, 0, 0);
            TotalDesp += DashSpeed * Time.deltaTime;
            if (TotalDesp > DistX)
            {
                transform.position = new Vector2(To, transform.position.y);
            }
            yield return null;
        }
        while (TotalDesp < DistX);

        CameraAnim.SetBool("Right", false);
        CameraAnim.SetBool("Left", false);
        GetComponent<Animator>().SetBool("Dash", false);
        // Snaps again for the case where TotalDesp equals DistX exactly, and clears TotalDesp
        // because the next leg shares it.
        transform.position = new Vector2(To, transform.position.y);
        TotalDesp = 0;

        // IsReturning is 1 only on the outbound leg; the return leg has incremented it to 2 and
        // takes the else branch.
        if (IsReturning == 1)
        {
            if (Direction == 1)
            {
                // Stays in the side lane while the matching hold flag is set, for at most MaxStay
                // seconds; with MaxStay 0.5, a held key keeps the player there for about half a
                // second.
                while (RightButtonPressed == true && StayTime < MaxStay)
                {
                    StayTime += Time.deltaTime;
                    yield return null;
                }
                // Starts the return leg from inside this coroutine, replacing CambiarCarril, and
                // moves CarrilActual back to the starting lane.
                StopCoroutine(CambiarCarril);
                CambiarCarril = MoverPersonaje(Carriles[CarrilActual], Carriles[CarrilActual - 1], -1);
                StartCoroutine(CambiarCarril);
                CarrilActual--;

            }
            else
            {
                while (LeftButtonPressed == true && StayTime < MaxStay)
                {
                    StayTime += Time.deltaTime;
                    yield return null;
                }
                StopCoroutine(CambiarCarril);
                CambiarCarril = MoverPersonaje(Carriles[CarrilActual], Carriles[CarrilActual + 1], 1);
                StartCoroutine(CambiarCarril);
                CarrilActual++;
            }
        }
        else
        {
            // End of the cycle: input is unlocked before CoyoteTime runs, so the replayed press
            // can pass the CanMove check.
            IsReturning = 0;
            CanMove = true;
            CoyoteTime();
        }
        // StayTime is shared between cycles, so it is cleared here.
        StayTime = 0;
    }

    private void PersonajeBlanco()
    {
        myRenderer.material.shader = shaderGUItext;
        myRenderer.color = Color.white;
    }

    private void PersonajeNormalColor()
    {
        myRenderer.material.shader = shaderSpritesDefault;
        myRenderer.color = Color.white;
    }

    /// <summary>
    /// Replays the last press if it came less than 0.15 s before the cycle ended, so a press made
    /// while input was locked is not lost. Example: a press at 3.00 s and a return finishing at
    /// 3.10 s give 0.10, which starts a new dash in RightPressed's direction.
    /// </summary>
    private void CoyoteTime()
    {
        if (Time.time - TimePressed < 0.15f)
        {
            if (RightPressed == true)
            {
                IniciarRightDash();
            }
            else
            {
                IniciarLeftDash();
            }
        }
    }

    /// <summary>
    /// Death sequence: freezes the run, then, if LvlScript reports a new record, shows the record
    /// time, unlock and achievement notices in turn before raising the death screen.
    /// </summary>
    IEnumerator Morir()
    {
        MostrandoTitulos = false;
        // The collider is disabled first so further contacts cannot start this sequence again.
        GetComponent<BoxCollider2D>().enabled = false;
        ChangeMapScript(1);
        myRenderer.enabled = false;
        PropulEffect.Stop();
        DeathEffect.Play();
        CameraAnim.SetBool("Up", true);
        LvlScript.LevelMusic.Stop();
        GetComponent<AudioSource>().clip = DeathSound;
        GetComponent<AudioSource>().Play();
        StopCoroutine(CambiarCarril);
        CanMove = false;
        LvlScript.Habilitado = false;
        LvlScript.MapSprite.GetComponent<Animator>().enabled = false;
        TotalDesp = 0;
        yield return null;
        CameraAnim.SetBool("Up", false);
        CameraAnim.SetBool("Left", false);
        CameraAnim.SetBool("Right", false);
        yield return new WaitForSeconds(0.2f);
        if (LvlScript.IsNewRecord() == true)
        {
            yield return new WaitForSeconds(0.5f);
            // The record time is shown as seconds and milliseconds joined by a colon with no
            // padding, so 35 and 7 read as 35:7.
            PorcentajeTxt.GetComponent<Text>().text = (PlayerPrefs.GetInt(LvlScript.SegRecordTxt) + ":" + PlayerPrefs.GetInt(LvlScript.MsRecordTxt));
            GetComponent<AudioSource>().clip = RecordSound;
            GetComponent<AudioSource>().Play();
            RecordTxt.SetBool("Aparecer", true);
            // Asks LvlScript whether this run unlocked the next level only while that level is
            // still locked; the hint appears when it did not and the level is below 3.
            if (PlayerPrefs.GetInt("Lvl" + (LvlScript.ActualLevel + 1) + "Unlocked") == 0)
            {
                LevelUnlocked = LvlScript.IsLevelUnlocked();
                if (LevelUnlocked == false && LvlScript.ActualLevel < 3)
                {
                    NextLvlAt.SetBool("Aparecer", true);
                }
            }
            else
            {
                LevelUnlocked = false;
            }
            NewAchievement = LvlScript.IsAchievement();
            // With no unlock and no new achievement, a hint is shown instead. Levels 1 and 2 show
            // it only once the next level is open and their achievement is missing, with English
            // text for Language 0 and Spanish otherwise. Levels 3 and 4 keep NextLvlAt's existing
            // text.
            if (NewAchievement == false && LevelUnlocked == false)
            {
                switch (LvlScript.ActualLevel)
                {
                    case 1:
                        if (PlayerPrefs.GetInt("Lvl2Unlocked") == 1 && PlayerPrefs.GetInt("Achievement1") == 0)
                        {
                            if (PlayerPrefs.GetInt("Language") == 0)
                            {
                                NextLvlAt.GetComponent<Text>().text = "Achievement at 35 sec";
                            }
                            else
                            {
                                NextLvlAt.GetComponent<Text>().text = "Logro en 35 seg";
                            }
                            NextLvlAt.SetBool("Aparecer", true);
                        }
                        break;
                    case 2:
                        if (PlayerPrefs.GetInt("Lvl3Unlocked") == 1 && PlayerPrefs.GetInt("Achievement2") == 0)
                        {
                            if (PlayerPrefs.GetInt("Language") == 0)
                            {
                                NextLvlAt.GetComponent<Text>().text = "Achievement at 35 sec";
                            }
                            else
                            {
                                NextLvlAt.GetComponent<Text>().text = "Logro en 35 seg";
                            }
                            NextLvlAt.SetBool("Aparecer", true);
                        }
                        break;
                    case 3:
                        if(PlayerPrefs.GetInt("Achievement3") == 0)
                        {
                            NextLvlAt.SetBool("Aparecer", true);
                        }
                        break;
                    case 4:
                        if(PlayerPrefs.GetInt("Achievement4") == 0)
                        {
                            NextLvlAt.SetBool("Aparecer", true);
                        }
                        break;
                }
            }
            PorcentajeTxt.SetBool("Aparecer", true);
            yield return new WaitForSeconds(1.5f);
            RecordTxt.SetBool("Aparecer", false);
            NextLvlAt.SetBool("Aparecer", false);
            PorcentajeTxt.SetBool("Aparecer", false);
            // The unlock banner replays RecordSound, which is still the clip, and is skipped for
            // level 3 and above.
            if (LevelUnlocked == true && LvlScript.ActualLevel < 3)
            {
                yield return new WaitForSeconds(0.2f);
                GetComponent<AudioSource>().Play();
                LvlUnlockText.SetBool("Aparecer", true);
                yield return new WaitForSeconds(2f);
                LevelUnlocked = false;
            }
            LvlUnlockText.SetBool("Aparecer", false);
            if (NewAchievement == true)
            {
                yield return new WaitForSeconds(0.2f);
                GetComponent<AudioSource>().Play();
                AchievementsUnlocked.SetBool("Aparecer", true);
                yield return new WaitForSeconds(2f);
                AchievementsUnlocked.SetBool("Aparecer", false);
            }

        }
        // Reached with or without a record, so a plain death shows the death screen after 0.6 s in
        // total.
        yield return new WaitForSeconds(0.4f);
        DeathScreen.SetBool("Death", true);
    }

    /// <summary>
    /// Accion selects the action on the current level's map manager: 1 stops the scroll, 2 restores
    /// InitialSpeed, and 3 calls BeginAgain. Any other level or value does nothing.
    /// </summary>
    private void ChangeMapScript(int Accion)
    {
        // Each level has its own manager type, so the same action is repeated per type; MapScript
        // needs the component that matches ActualLevel, or the access throws.
        switch(LvlScript.ActualLevel)
        {
            case 1:
                switch(Accion)
                {
                    case 1:
                        MapScript.GetComponent<MapManager>().ActualSpeed = 0;
                        break;
                    case 2:
                        MapScript.GetComponent<MapManager>().ActualSpeed = MapScript.GetComponent<MapManager>().InitialSpeed;
                        break;
                    case 3:
                        MapScript.GetComponent<MapManager>().BeginAgain();
                        break;
                }
                break;
            case 2:
                switch (Accion)
                {
                    case 1:
                        MapScript.GetComponent<MapManager_2>().ActualSpeed = 0;
                        break;
                    case 2:
                        MapScript.GetComponent<MapManager_2>().ActualSpeed = MapScript.GetComponent<MapManager_2>().InitialSpeed;
                        break;
                    case 3:
                        MapScript.GetComponent<MapManager_2>().BeginAgain();
                        break;
                }
                break;
            case 3:
                switch (Accion)
                {
                    case 1:
                        MapScript.GetComponent<MapManager_3>().ActualSpeed = 0;
                        break;
                    case 2:
                        MapScript.GetComponent<MapManager_3>().ActualSpeed = MapScript.GetComponent<MapManager_3>().InitialSpeed;
                        break;
                    case 3:
                        MapScript.GetComponent<MapManager_3>().BeginAgain();
                        break;
                }
                break;
            case 4:
                switch (Accion)
                {
                    case 1:
                        MapScript.GetComponent<MapManager_4>().ActualSpeed = 0;
                        break;
                    case 2:
                        MapScript.GetComponent<MapManager_4>().ActualSpeed = MapScript.GetComponent<MapManager_4>().InitialSpeed;
                        break;
                    case 3:
                        MapScript.GetComponent<MapManager_4>().BeginAgain();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Returns the player to the default lane and undoes what Morir changes. It restores the
    /// DashSound clip that the death replaced, restores map speed before calling BeginAgain, and
    /// re-enables the collider, timer, music and map animator. It also clears IsReturning, StayTime
    /// and Inverted, so the next dash starts as an outbound leg with controls unswapped.
    /// </summary>
    public void Resetear()
    {
        transform.position = new Vector2(Carriles[CarrilDefault], -6.55f);
        CarrilActual = CarrilDefault;
        GetComponent<AudioSource>().clip = DashSound;
        myRenderer.enabled = true;
        PropulEffect.Play();
        CanMove = true;
        ChangeMapScript(2);
        IsReturning = 0;
        StayTime = 0;
        ChangeMapScript(3);
        GetComponent<BoxCollider2D>().enabled = true;
        LvlScript.ResetTime();
        LvlScript.Habilitado = true;
        PersonajeNormalColor();
        LvlScript.LevelMusic.Play();
        LvlScript.MapSprite.GetComponent<Animator>().enabled = true;
        LvlScript.MapSprite.GetComponent<Animator>().SetBool("Burst", false);
        Inverted = false;
        DeathScreen.SetBool("Death", false);
    }

    /// <summary>
    /// Final sequence for level 4: records Achievement5, freezes the run as Morir does, parks the
    /// player in lane 1, then flashes the explosion three times after waits of 2, 1 and 0.5 s. The
    /// first two flashes show the sprite for one frame; the third leaves it visible in its normal
    /// color.
    /// </summary>
    IEnumerator EndGame()
    {
        PlayerPrefs.SetInt("Achievement5", 1);
        GetComponent<BoxCollider2D>().enabled = false;
        MapScript.GetComponent<MapManager_4>().ActualSpeed = 0;
        PersonajeBlanco();
        myRenderer.enabled = false;
        PropulEffect.Stop();
        DeathEffect.Play();
        CameraAnim.SetBool("Up", true);
        LvlScript.LevelMusic.Stop();
        GetComponent<AudioSource>().clip = DeathSound;
        GetComponent<AudioSource>().Play();
        StopCoroutine(CambiarCarril);
        CanMove = false;
        LvlScript.Habilitado = false;
        LvlScript.MapSprite.GetComponent<Animator>().enabled = false;
        TotalDesp = 0;
        yield return null;
        CameraAnim.SetBool("Up", false);
        CameraAnim.SetBool("Left", false);
        CameraAnim.SetBool("Right", false);
        transform.position = new Vector2(Carriles[1], -6.55f);
        yield return new WaitForSeconds(2f);
        myRenderer.enabled = true;
        DeathEffect.Play();
        GetComponent<AudioSource>().clip = DeathSound;
        GetComponent<AudioSource>().Play();
        yield return null;
        myRenderer.enabled = false;
        yield return new WaitForSeconds(1f);
        myRenderer.enabled = true;
        DeathEffect.Play();
        GetComponent<AudioSource>().clip = DeathSound;
        GetComponent<AudioSource>().Play();
        yield return null;
        myRenderer.enabled = false;
        yield return new WaitForSeconds(0.5f);
        myRenderer.enabled = true;
        PersonajeNormalColor();
        DeathEffect.Play();
        GetComponent<AudioSource>().clip = DeathSound;
        GetComponent<AudioSource>().Play();
        yield return new WaitForSeconds(1f);
        PropulEffect.Play();
        MapScript.GetComponent<MapManager_4>().Habilitado = false;
        // Raises the map speed by 1 unit per second each second until other code sets
        // AllObjectsOut; starting from 0, the speed is about 3 after 3 s.
        do
        {
            VelTitles += 1 * Time.deltaTime;
            MapScript.GetComponent<MapManager_4>().ActualSpeed = VelTitles;
            yield return null;
        }
        while (AllObjectsOut == false);
        // The collider returns only after the loop, so obstacles cannot interrupt the sequence
        // while the map scrolls out.
        GetComponent<BoxCollider2D>().enabled = true;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Either obstacle tag kills the player. The exception is level 4 with Achievement4 unset
        // and LvlScript.IsAchievement() true, which starts EndGame instead.
        if (collision.gameObject.tag == "Obstaculo" || collision.gameObject.tag == "EndObstacle")
        {
            if (LvlScript.ActualLevel == 4 && PlayerPrefs.GetInt("Achievement4") == 0 && LvlScript.IsAchievement() == true)
            {
                StartCoroutine(EndGame());
                MostrandoTitulos = true;
            }
            else
            {
                StartCoroutine(Morir());
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Mobile obstacles are handed to the map manager by their parent object: to MapManager_3
        // on level 3 and to MapManager_4 on any other level.
        if (collision.gameObject.tag == "MobileObstacle")
        {
            if (LvlScript.ActualLevel == 3)
            {
                MapScript.GetComponent<MapManager_3>().InitMovObstacle(collision.transform.parent.gameObject);
            }
            else
            {
                MapScript.GetComponent<MapManager_4>().InitMovObstacle(collision.transform.parent.gameObject);
            }
        }
        else if (collision.gameObject.tag == "Invert" || collision.gameObject.tag == "EndInvert")
        {
            // Inverted stays set until OnTriggerExit2D sees either invert tag leave.
            Inverted = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Invert" || collision.gameObject.tag == "EndInvert")
        {
            Inverted = false;
        }
    }
}
