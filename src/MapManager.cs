/*
 * Runs the first level's endless obstacle track: six obstacle prefabs are spawned in a vertical
 * column and slid down every frame, and each call to RegenerarObstaculos rebuilds one half of the
 * column above the current top. Start either shows a tutorial sign or begins play at once through
 * Iniciar, which otherwise runs one second after TutoOkButton. AumentarDificultad reads
 * LvlManager.Segundos each frame and clears Habilitado at set seconds; once it is false, the
 * second RegenerarObstaculos call runs NextLevel, raises Dificultad and sets a faster speed and
 * new colors. Transicion also works as a pause flag: while it holds an iterator, MoverObstaculos
 * moves nothing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapManager : MonoBehaviour {

    //Textos
    public Text TutoTxt;
    public Text NextLvlAt;

    public bool NewRecord = true;
    /// <summary>
    /// While true, RegenerarObstaculos refills half of the column; while false, it only counts
    /// calls in ContInhab until the level transition starts.
    /// </summary>
    public bool Habilitado = true;

    public LevelManager LvlManager;
    public ObstacleDestroyer DestroyerScript;

    //Colores playquiera
    Color DefaultFrom = Color.red;
    Color DefaultTo = Color.green;

    //Objetos Relacionados al nivel
    public GameObject[] Obstaculos;
    public Transform Padre1, Padre2;

    //Modificadores de Dificultad atraves del nivel
    int Dificultad = 1;
    float DefaultY = 9.5f;
    bool Primeros = true;

    //Referencias a assets
    public Animator SpeedUp, ScreenTransition, TutorialCartel;
    public AudioSource LevelMusic, Effects;
    public AudioClip OkSound, OpenTuto;

    //Corutinas
    IEnumerator Transicion, Aceleracion;

    //Variables
    public float LerpSpeed, InitialSpeed, ActualSpeed, LevelDuration, BestScore;
    public float ObstacleSeparation;
    /// <summary>
    /// FromObst and ToObst bound the half rebuilt last, so ToObst - 1 is always the slot holding
    /// the highest obstacle.
    /// </summary>
    int RandomObstacle, LastInstantiate, FromObst, ToObst;
    int ContInhab, LimitRnd1;
    float MoveSpeed;
    GameObject PiezaAux;
    /// <summary>
    /// Slots 0-2 and 3-5 form two halves that take turns being destroyed and respawned above the
    /// other half.
    /// </summary>
    GameObject[] ActualObstacle = new GameObject[6];

    void Start()
    {
        SetNextLvlTxt();
        Tutorial();
    }

    //Update: SE EJECUTA CONTINUAMENTE
    void Update () {
        MoverObstaculos();
        AumentarDificultad();
	}

    void SetNextLvlTxt()
    {
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            if(PlayerPrefs.GetInt("Lvl2Unlocked") == 1)
                NextLvlAt.text = "Achievement at 35 sec";
            else
                NextLvlAt.text = "Next lvl at 30 sec";
        }
        else {
            if (PlayerPrefs.GetInt("Lvl2Unlocked") == 1)
                NextLvlAt.text = "Logro en 35 seg";
            else
                NextLvlAt.text = "Siguien nivel en 30 seg";
        }
    }

    void Tutorial()
    {
        // A stored 0, which is also what GetInt returns for a key never set, shows the tutorial
        // before play.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            if (PlayerPrefs.GetInt("Language") == 0)
            {
                TutoTxt.text = "Touch the left/right arrows\r\n" +
                          "or click screen to move, \r\nwhen you stop touching\r\nor when the time\r\nis up, you will return to\r\nthe center";
            }
            else {
                TutoTxt.text = "Toca las flechas de\r\ntu teclado para moverte\r\no clickea la pantalla\r\nal soltar o si el tiempo se\r\nacaba, volveras al centro";
            }
            Effects.clip = OpenTuto;
            Effects.Play();
            // The iterator is never started here; it only makes Transicion non-null so
            // MoverObstaculos skips the still-empty ActualObstacle slots, which would throw on
            // .transform until Iniciar spawns them.
            Transicion = NextLevel();//Se bloquea acel
            ScreenTransition.SetFloat("Pause", 0);//El manager del tutorial vuelva a ser el cartel tuto
            TutorialCartel.SetBool("Open", true);
        }
        else
        {
            LvlManager.enabled = true;
            Iniciar();
        }
    }

    public void TutoOkButton()
    {
        TutorialCartel.SetBool("Open", false);
        Effects.clip = OkSound;
        Effects.Play();
        // Storing 1 makes every later Start skip the sign and call Iniciar directly.
        PlayerPrefs.SetInt("Tutorial",1);
        StartCoroutine(RestartTimer());
   }

    IEnumerator RestartTimer()
    {
        // The timer, the swipe handling and the track start one second after the sign is told to
        // close.
        yield return new WaitForSeconds(1);
        LvlManager.enabled = true;//TimerStart
        //Fade out del cartel tutorial
        ScreenTransition.SetFloat("Pause", 1);//El manager de swipe vuelva a ser el de mapa
        Iniciar();
    }

    void Iniciar()
    {
        LevelMusic.Play();
        GenerarObstaculosIniciales();
        // With ToObst at 6 the first RegenerarObstaculos reads slot 5, the top of the fresh
        // column, and rebuilds slots 0-2.
        ToObst = 6;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        LvlManager.LerpSpeed = 1;
        // Aceleracion is given a coroutine here so StopCoroutine in BeginAgain has a non-null
        // reference even if second 45 was never reached.
        Aceleracion = AumentarVelocidad();
        // Clearing Transicion lets MoverObstaculos start sliding the column.
        Transicion = null;
    }

    void GetRealRandom()//Disminuyo la clemencia de 1/2 a 4/12 eliminando el obstaculo completamente derecho (obstaculo 2 )
    {
        // From difficulty 2 on, a coin flip swaps the first two prefabs in Obstaculos; the swap
        // stays in the array, and BeginAgain does not undo it.
        if (Dificultad > 1 && Random.Range(0, 2) == 0)
        {
            PiezaAux = Obstaculos[1];//Intercambio, entonces la del medio ahora es la pieza 1 y la pieza 1 ahora esta en 2 posición.. y la 2 ahora en el medio
            Obstaculos[1] = Obstaculos[0];
            Obstaculos[0] = PiezaAux;
        }
        // LimitRnd1 is passed as the first bound, so raising it to 1 and then 2 at difficulties 2
        // and 3 changes which prefab slots can be drawn; the swap above can move either of the
        // first two prefabs into slot 1.
        RandomObstacle = LvlManager.GetRealRandom(LimitRnd1, 5);
    }

    void GenerarObstaculosIniciales()
    {
        for (int i = 0; i < 6; i++)
        {
            GetRealRandom();
            ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
            // Only y is set; x comes from the prefab. With ObstacleSeparation 7 and DefaultY 9.5
            // the six land at y 9.5, 16.5, 23.5, 30.5, 37.5 and 44.5, leaving DefaultY at 51.5.
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
            DefaultY += ObstacleSeparation;
        }
    }

    public void RegenerarObstaculos()
    {
        if (Habilitado)
        {
            // Read before the halves flip: ToObst still marks the half built last, so the new half
            // starts one separation above the current top. Example: slot 5 at y 20 with separation
            // 7 puts the next three at 27, 34 and 41.
            DefaultY = ActualObstacle[ToObst - 1].transform.position.y + ObstacleSeparation;
            
            //Intercambio de padres
            if (Primeros)
            {
                FromObst = 0;
                ToObst = 3;
                Primeros = false;
            }
            else
            {
                FromObst = 3;
                ToObst = 6;
                Primeros = true;
            }

            for (int i = FromObst; i < ToObst; i++)
            {
                // Destroying before overwriting the slot keeps the old obstacle from staying in
                // the scene with nothing tracking it.
                Destroy(ActualObstacle[i]);
                GetRealRandom();
                ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
                ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
                DefaultY += ObstacleSeparation;
            }
        }
        else
        {
            // Calls made while disabled are counted, and only the second one starts the
            // transition.
            ContInhab++;
            if (ContInhab == 2)
            {
                Transicion = NextLevel();
                StartCoroutine(Transicion);
                ContInhab = 0;
                Dificultad++;
                // Only difficulties 2 and 3 change settings; any higher Dificultad keeps whatever
                // values are current.
                switch (Dificultad)
                {
                    case 2:
                        ActualSpeed = 14;
                        LimitRnd1 = 1;
                        LvlManager.FromColor = Color.blue;
                        LvlManager.ToColor = Color.cyan;
                        break;
                    case 3:
                        ActualSpeed = 17;
                        ObstacleSeparation = 8.5f;
                        LimitRnd1 = 2;
                        LvlManager.FromColor = Color.cyan;
                        LvlManager.ToColor = Color.green;
                        break;
                }
            }
        }
    }

    IEnumerator NextLevel()
    {
        SpeedUp.SetBool("Aparecer", true);
        for (int i = 0; i < 6; i++)
        {
            // The six obstacles vanish as the SpeedUp sign appears; Transicion stays non-null for
            // the whole wait, so MoverObstaculos never touches the destroyed slots.
            Destroy(ActualObstacle[i]);
        }
        yield return new WaitForSeconds(1);
        // DefaultY, Primeros and ToObst return to their start values, so the new column is built
        // from y 9.5 and the next refill again reads slot 5 and rebuilds slots 0-2.
        DefaultY = 9.5f;
        Habilitado = true;
        GenerarObstaculosIniciales();
        Transicion = null;
        Primeros = true;
        // The destroyer's CantObst counter is zeroed along with the column.
        DestroyerScript.CantObst = 0;
        ToObst = 6;
        SpeedUp.SetBool("Aparecer", false);
        LvlManager.MapSprite.GetComponent<Animator>().SetBool("Burst", true);
    }

    /// <summary>
    /// Restores every difficulty value to level-one settings, then rebuilds the six obstacles with
    /// them.
    /// </summary>
    public void BeginAgain()
    {
        for (int i = 0; i < 6; i++)
        {
            Destroy(ActualObstacle[i]);
        }
        DefaultY = 9.5f;
        ActualSpeed = InitialSpeed;
        DestroyerScript.CantObst = 0;
        ToObst = 6;
        Primeros = true;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        Dificultad = 1;
        ContInhab = 0;
        LimitRnd1 = 0;
        // Dificultad, LimitRnd1 and ObstacleSeparation must be reset before
        // GenerarObstaculosIniciales below, which reads all three.
        ObstacleSeparation = 7;
        GenerarObstaculosIniciales();
        // Stops any acceleration started at second 45 so the reset speed holds.
        StopCoroutine(Aceleracion);
        Habilitado = true;
    }

    void MoverObstaculos()
    {
        if (Transicion == null)
        { 
            // The step scales with frame time: at ActualSpeed 14 and 60 frames per second each
            // obstacle drops about 0.23 units a frame, 14 a second.
            MoveSpeed = ActualSpeed * Time.deltaTime;
            for (int i = 0; i < 6; i++)
                ActualObstacle[i].transform.Translate(0, -MoveSpeed, 0);
        }
    }

    /// <summary>
    /// LvlManager.Segundos keeps the same value for many frames, so each case runs every frame of
    /// that second. At 45 each of those frames stops the last Aceleracion before it starts a new
    /// one.
    /// </summary>
    void AumentarDificultad()
    {
        switch (LvlManager.Segundos)
        {
            case 6:
                // Clearing Habilitado stops refills; the second RegenerarObstaculos call after
                // that runs NextLevel, so seconds 6 and 23 give two difficulty steps.
                Habilitado = false;
                break;
            case 23:
                Habilitado = false;
                break;
            case 35:
                // From second 35 refills place obstacles 8 apart, overwriting whatever spacing the
                // difficulty step set.
                ObstacleSeparation = 8;
                break;
            case 45:
                StopCoroutine(Aceleracion);
                Aceleracion = AumentarVelocidad();
                StartCoroutine(Aceleracion);
                break;
        }
    }

    IEnumerator AumentarVelocidad()
    {
        do {
            // Speed grows by 0.01 per second of play, so 60 seconds add about 0.6. The do-while
            // adds once before checking, and the loop continues only while ActualSpeed is above
            // 10.
            ActualSpeed += .01f * Time.deltaTime;
            yield return null;
        } while (ActualSpeed > 10);
    }
}
