using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Drives one stage. Obstaculos is indexed as follows: 0 to 2 are multi-section obstacles, 3 to 5
/// are three-section obstacles, and 6 to 10 are the moving obstacles that are added on top of them.
/// ActualObstacle always holds exactly six live slots, and every loop here assumes that size.
/// </summary>
public class MapManager_4 : MonoBehaviour
{
    public PersonajeController PjScript;
    public AudioClip LvlMusic;
    public AudioClip EndingMusic;
    private Color DefaultFrom = Color.cyan;
    private Color DefaultTo = Color.blue;
    public Transform Mapa;
    public Text NextLvlAt;
    public GameObject[] Obstaculos;
    public GameObject[] Inverters;
    public LevelManager LvlManager;
    public float InitialSpeed;
    public float ActualSpeed;
    public ObstacleDestroyer DestroyerScript;
    public Animator SpeedUp;
    public Animator Titles;
    public bool InverterExist;

    /// <summary>
    /// Non-null only while NextLevel runs. MoverObstaculos reads it to stop moving obstacles while
    /// the slots are being destroyed and refilled.
    /// </summary>
    private IEnumerator Transicion;
    private GameObject[] ActualObstacle = new GameObject[6];
    private GameObject ActualMoveObstacle;
    private GameObject ActualInverter;
    private Transform ActualChild;
    private int ToObst;
    private int RandomObstacle;
    private int Childs;
    private int RndScale;
    private int FromObst;
    private int Dificultad = 1;
    private int MinRnd;
    private int MaxRnd;
    private int ProbSpecialObst;
    private int ContInhab;
    private int MaxInvRnd;
    private int RandomInvert;
    private int InvertProb;
    private bool Primeros = true;
    private float MoveSpeed;
    private float DefaultY = 9.5f;
    private float SumScale;
    private float ExtraInvertY;
    public bool Habilitado = true;

    void Start()
    {
        SetNextLvlTxt();
        ActualSpeed = InitialSpeed;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;

        // Se inician todas las variables correspondientes a la dificultad 1
        ToObst = 6;
        ProbSpecialObst = 6;
        InvertProb = 3;
        MaxInvRnd = 0;
        GenerarIniciales();

        // se invoca cada segundo la funcion de intercambiar raton y teclado por controlador
        InvokeRepeating("InvertMap", 0f, 1f);
    }

    void Update()
    {
        MoverObstaculos();
        MoveInverter();
        AumentarDificultad();
    }

    void InvertMap()
    {
        // Si no se encuentra un intercambiador activo
        if (InverterExist == false)
        {
            // Se toma una probabilidad de aparecer un intercambiador, entre menor el valor, mayor es la probabilidad
            if (Random.Range(0, InvertProb) == 0)
            {
                // Se elige de manera aleatoria que intercambiador instanciar
                // Como esta dificultad solo tiene el intercambiar raton y teclado -> controlador entonces esta probabilidad es 0
                // y se encarga de instanciar el intercambiador de r-t -> c
                RandomInvert = Random.Range(0, MaxInvRnd);
                ActualInverter = Instantiate(Inverters[RandomInvert]);

                // Si el inverter es el raton y teclado a controlador
                if (RandomInvert == 0)
                {
                    // se escala de manera aleatoria en Y entre 0.2 y 0.8, con el ancho del mapa
                    ActualInverter.transform.localScale = new Vector2(Mapa.localScale.x, Random.Range(0.2f, 0.8f));

                    // Se calcula la altura extra segun la escala de Y para que el inverter aparezca completo arriba de la pantalla
                    ExtraInvertY = (ActualInverter.transform.localScale.y - 0.2f) * 10f;

                    // Se le da una posicion inicial para que cuando se instancie, lo haga arriba de la pantalla
                    ActualInverter.transform.position = new Vector2(Mapa.position.x, 12f + ExtraInvertY);
                }
                else
                {
                    // Se le da una escala inicial de 1 a su alto, con el ancho del mapa
                    ActualInverter.transform.localScale = new Vector2(Mapa.localScale.x, 1f);

                    // Se le da una posicion X fija
                    ActualInverter.transform.position = new Vector2(7.05f, ActualInverter.transform.position.y);
                }

                // El inverter cuando se instancia se pone como hijo del mapa
                ActualInverter.transform.parent = Mapa; 

                // Se habilit que ya existe un intercambiador
                InverterExist = true;
            }
        }
    }

    void MoveInverter()
    {
        // Si se creó uno
        if (InverterExist == true)
        {
            // se mueve de manera constante hacia abjo para que asi se vea interactuar en la pantalla el objeto
            ActualInverter.transform.Translate(0f, -ActualSpeed * Time.deltaTime, 0f);
        }
    }

    void SetNextLvlTxt()
    {
        // Si la PlayerPrefs de lenguage es 0 se usan los textos en ingles, sino en español
        if (PlayerPrefs.GetInt("Language") == 0)
        {
            NextLvlAt.text = "Achievement at 25 sec";
            // Se hace el texto base del final del juego, el Titles ya se tiene con todas las imanges listas para imprimir
            Titles.transform.GetChild(0).GetComponent<Text>().text = "Wow, you really did it";
            Titles.transform.GetChild(1).GetComponent<Text>().text = "You beat the game!";
            Titles.transform.GetChild(2).GetComponent<Text>().text = "i hope you had fun";
            Titles.transform.GetChild(3).GetComponent<Text>().text = "Game made by\r\nnightowl";
            Titles.transform.GetChild(4).GetComponent<Text>().text = "Music by\r\nDaniel Brook";
            Titles.transform.GetChild(5).GetComponent<Text>().text = "http://www.danielbrook.example";
            Titles.transform.GetChild(6).GetComponent<Text>().text = "Ending song by\r\n Lena Sky";
            Titles.transform.GetChild(7).GetComponent<Text>().text = "Until next time, my friend";
            Titles.transform.GetChild(8).GetComponent<Text>().text = "and thank you for playing!";
            Titles.transform.GetChild(9).GetComponent<Text>().text = ":)";
        }
        else
        {
            NextLvlAt.text = "Logro en 25 seg";
            // Se hace el texto base del final del juego, el Titles ya se tiene con todas las imanges listas para imprimir
            Titles.transform.GetChild(0).GetComponent<Text>().text = "Wow, realmente lo hiciste";
            Titles.transform.GetChild(1).GetComponent<Text>().text = "Ganaste el juego!";
            Titles.transform.GetChild(2).GetComponent<Text>().text = "Espero que te hayas\r\ndivertido";
            Titles.transform.GetChild(3).GetComponent<Text>().text = "Juego hecho por\r\nnightowl";
            Titles.transform.GetChild(4).GetComponent<Text>().text = "Musica por\r\nDaniel Brook";
            Titles.transform.GetChild(5).GetComponent<Text>().text = "http://www.danielbrook.example";
            Titles.transform.GetChild(6).GetComponent<Text>().text = "Cancion final por\r\n Lena Sky";
            Titles.transform.GetChild(7).GetComponent<Text>().text = "Hasta la proxima mi amigo";
            Titles.transform.GetChild(8).GetComponent<Text>().text = "y gracias por jugar!";
            Titles.transform.GetChild(9).GetComponent<Text>().text = ":)";
        }        
    }

    void GenerarIniciales()
    {
        // Fills the six slots bottom to top, 6 units apart, starting from DefaultY. Callers must
        // reset DefaultY to 9.5 before calling, or the stack starts wherever the last generation
        // stopped.
        for (int i = 0; i < 6; i++)
        {
            // Rutina que da un limite al random para generar obstaculos normales o de 3 secciones
            SetRandomLimits();
            RandomObstacle = LvlManager.GetRealRandom(MinRnd, MaxRnd);
            // Generar todos los obstaculos iniciales de manera ordenada
            ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);

            // Si es un obstaculo que posee más de una sección
            if (RandomObstacle < 3)
            {
                // Se aplica la escala a una sección
                RandomScale(i);
            }

            // Se ejecuta la función de generar obstáculos de movimiento
            RandomSpecialObstacle(i);

            // Se acumula la posición Y para generar el siguiente obstáculo
            DefaultY += 6;
        }
    }

    /// <summary>
    /// Whether a moving obstacle is added depends on ProbSpecialObst: a chance of 1 in 6 at
    /// difficulty 1 and 1 in 2 from difficulty 2. The branches match on instance names, which carry
    /// the "(Clone)" suffix that Instantiate adds. Renaming a prefab silently sends it to the last
    /// branch.
    /// </summary>
    void RandomSpecialObstacle(int i)
    {
        // Se toma una probabiidad de generar un obstáculo de movimiento (entre mayor probabilidad, menor es la probabilidad)
        if (Random.Range(0, ProbSpecialObst) == 0)
        {
            // Si es un obstáculo con más de una sección
            if (RandomObstacle < 3)
            {
                // se chequea que obstáculo es el aleatorio para saber cuál es el que se le generará OBSTÁCULOS MÓVILES
                if (ActualObstacle[i].name == "Obstaculo 1(Clone)")
                {
                    // Se le da un número random entre 1 y 2
                    int RndObject = Random.Range(1, 3);

                    // Se le da a la sección de dicho obstáculo a instanciar su hijo que sea a la probabilidad RndObject
                    ActualChild = ActualObstacle[i].transform.GetChild(RndObject);

                    // Si RndObject es 1 -> El obstáculo es de más altura, así que se instancia uno móvil de más altura
                    if (RndObject == 1)
                    {
                        ActualMoveObstacle = Instantiate(Obstaculos[8]);
                    }
                    else
                    {
                        // Si RndObject es 2 -> El obstáculo es de baja altura, así que se instancia uno móvil de más baja altura
                        ActualMoveObstacle = Instantiate(Obstaculos[9]);
                    }

                    // El nuevo obstáculo móvil instanciado es hijo del ya conocido obstáculo original generado
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;

                    // le damos una escala a Y dependiendo del padre para que se ajuste a su tamaño, ya que los obstáculos móviles
                    // se hiceron para el obstáculo tipo 3 (el de alta altura) este se dividió entre 4.6 para poder hacerlo pasar por
                    // el obstáculo de 9 de alto y el de altura baja
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);

                    // Se le da una posición local en la variable X fija para que sea imposible para el pj pasar por ellos, ya que son
                    // las paredes que actualmente hay en el juego
                    ActualMoveObstacle.transform.localPosition = new Vector2(-0.164f, ActualChild.localPosition.y);
                }
                else if (ActualObstacle[i].name == "Obstaculo 2(Clone)")
                {
                    // Se le da a la sección de dicho obstáculo a instanciar su hijo 1
                    ActualChild = ActualObstacle[i].transform.GetChild(1);

                    // Se genera el obstáculo móvil 9
                    ActualMoveObstacle = Instantiate(Obstaculos[9]);

                    // El nuevo obstáculo móvil instanciado es hijo del ya conocido obstáculo original generado
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;

                    // le damos una escala a Y dependiendo del padre para que se ajuste a su tamaño, ya que los obstáculos móviles
                    // se hiceron para el obstáculo tipo 3 (el de alta altura) este se dividió entre 4.6 para poder hacerlo pasar por
                    // el obstáculo de 9 de alto y el de altura baja
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);

                    // Se le da una posición local en la variable X fija para que sea imposible para el pj pasar por ellos, ya que son
                    // las paredes que actualmente hay en el juego
                    ActualMoveObstacle.transform.localPosition = new Vector2(-0.147f, ActualChild.localPosition.y);
                }
                else
                {
                    // Se le da a la sección de dicho obstáculo a instanciar su hijo 1
                    ActualChild = ActualObstacle[i].transform.GetChild(1);

                    // Se genera el obstáculo móvil 8 (el de más altura)
                    ActualMoveObstacle = Instantiate(Obstaculos[8]);

                    // El nuevo obstáculo móvil instanciado es hijo del ya conocido obstáculo original generado
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;

                    // le damos una escala a Y dependiendo del padre para que se ajuste a su tamaño, ya que los obstáculos móviles
                    // se hicieron para este tipo de obstáculo (el de mayor altura)
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);

                    // Se le da una posición local en la variable X fija para que sea imposible para el pj pasar por ellos, ya que son
                    // las paredes que actualmente hay en el juego
                    ActualMoveObstacle.transform.localPosition = new Vector2(-4.86f, ActualChild.localPosition.y);
                }
            }
            // Es un obstáculo de 3 secciones
            else
            {
                // Se chequea el nombre del obstáculo para poder instanciar uno móvel específico
                // EN EL GAMEPLAY TODOS TIENEN UN ESPACIO LIBRE EN ESPECÍFICO PORQUE SINO EL NIVEL SE VUELVE INJUGABLE
                // por eso es que tengo un obstáculo móvil para cada forma de obstáculo.
                if (ActualObstacle[i].name == "Obstaculo 1_3(Clone)")
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[10]);
                }
                else if (ActualObstacle[i].name == "Obstaculo 2_3(Clone)")
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[7]);
                }
                else
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[6]);
                }

                // For three-section obstacles the whole obstacle is the body to replace. The
                // moving obstacle takes its world position and is not parented.
                ActualChild = ActualObstacle[i].transform;
                // El nuevo obstáculo móvil instanciado es al mismo nivel del ya conocido obstáculo original generado
                ActualMoveObstacle.transform.position = new Vector2(ActualChild.position.x, ActualChild.position.y);

                // le damos una escala a Y dependiendo del padre para que se ajuste a su tamaño, ya que los obstáculos móviles
                // se hiceron para el obstáculo tipo 3 (el de alta altura) este se dividió entre 4.6 para poder hacerlo pasar por
                // el obstáculo de 9 de alto y el de altura baja
                ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);
                // luego se agregan a la array de Actuales obstáculos -> siempre estarán en los 1-6 aunque se destruyan porque
                // los que se destruyen son los originales por ende siempre estarán guardados los móviles que se eliminan.
                ActualObstacle[i] = ActualMoveObstacle;
            }

            // también se safisface que si el obstáculo es el final, el móvil también lo sea, sino no se pasa el nivel y no es posible terminar el juego
            if (ActualChild.gameObject.tag == "EndObstacle")
            {
                ActualMoveObstacle.transform.GetChild(0).tag = "EndObstacle";
            }
            // Se destruye el hijo que se encontraba al nivel para no confundir dentro del juego el cuerpo del obstáculo móvil, solo agarra los normales.
            Destroy(ActualChild.gameObject);
        }
    }

    void SetRandomLimits()
    {
        // One time in four a three-section obstacle (indices 3 to 5) is chosen, otherwise a
        // multi-section one (0 to 2). MaxRnd is passed on as an upper limit, and whether it is
        // exclusive depends on GetRealRandom.
        if (Random.Range(0, 4) == 0)
        {
            // Estos límites limitan los obstáculos que se eligen en la array entre los normales y los de 3 secciones
            MinRnd = 3;
            MaxRnd = 6;
        }
        else
        {
            MinRnd = 0;
            MaxRnd = 3;
        }
    }

    /// <summary>
    /// Called from outside each time an obstacle leaves the bottom. Each call refills half of the
    /// slots, alternating 0 to 2 and 3 to 5. The new half is stacked 6 units above the highest slot
    /// of the previous batch.
    /// </summary>
    public void RegenerarObstaculos()
    {
        // Se vuelve a mandar a generar los obstáculos aleatorios restantes cada que uno pasa del límite inferior del juego
        if (Habilitado)
        {
            // ToObst - 1 is slot 2 or slot 5, whichever was filled last and so sits highest.
            DefaultY = ActualObstacle[ToObst - 1].transform.position.y + 6;

            // Depende de el obstáculo que se elimina del juego, ya que hay 3 diferentes
            if (ActualObstacle[ToObst - 1].transform.childCount > 0)
            {
                // This extends the gap by the top obstacle's first-section height. Example: a
                // scale of 18 adds (18 - 3) * 0.1 = 1.5, and a scale of 3 adds nothing.
                DefaultY += (ActualObstacle[ToObst - 1].transform.GetChild(0).localScale.y - 3) * 0.1f;
            }
            else
            {
                DefaultY += (ActualObstacle[ToObst - 1].transform.localScale.y - 3) * 0.1f;
            }

            // Esto es por si llegan a desaparecer simultaneamente y son los últimos dos obstaculos, entonces te el booleano primeros te envía
            // a actualizar desde los ultimos tres y si es false a actualizar del tres al seis, con esto no pasa que quedan dos obstaculos
            // en la pantalla y truena el juego. Solo pasa a veces que se juntan los últimos 2 y trata de acutalizar obtaculos inexistenntes.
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

            // Each slot in the half is destroyed before it is overwritten, so the old object does
            // not outlive its slot.
            for (int i = FromObst; i < ToObst; i++)
            {
                Destroy(ActualObstacle[i]);
                SetRandomLimits();

                // Determinar el número de obstáculo random
                RandomObstacle = LvlManager.GetRealRandom(MinRnd, MaxRnd);

                // Generar otro obstáculo random a la posición Y actualizada
                ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
                ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);

                // Si es un obstáculo de más de una sección
                if (RandomObstacle < 3)
                {
                    // se le aleatoriza el tamaño de una sección
                    RandomScale(i);
                }

                // Se chequea la opción de instanciar un móvil
                RandomSpecialObstacle(i);

                // Se actualiza la posición Y para el siguiente obstáculo
                DefaultY += 6;
            }
        }
        else
        {
            // En este caso si no se le dio la orden true de regenerar obstáculos, el contador suma +1
            ContInhab++;
            
            // Si el contador llega a 2 obstáculos inhabilitados, entonces se procede a aumentar la dificultad
            // Esto porque con esto nos aseguramos que los obstáculos en pantalla ya se regeneraron, sino ello no sucede.
            if (ContInhab == 2)
            {
                Dificultad++;

                // Si la dificultad no se pedió llevar al máximo -> No ha terminado el juego
                if (Dificultad != 4)
                {
                    // Se ejecuta la corutina de animación
                    Transicion = NextLevel();
                    StartCoroutine(Transicion);

                    // Se vuelve a dejar este contador en 0
                    ContInhab = 0;
                }

                switch (Dificultad)
                {
                    // Only the values listed in each case change; everything else keeps its value
                    // from the previous difficulty. For example, ProbSpecialObst and MaxInvRnd
                    // stay at 2 in difficulty 3.
                    case 2:
                        // Se le aumente la velocidad
                        ActualSpeed = 11;

                        // Se le aumentan las probabilidades de aparecer un obstáculo especial y un intercambiador
                        ProbSpecialObst = 2;
                        InvertProb = 2;

                        // Ahora hay más tipos de intercambiadores
                        MaxInvRnd = 2;

                        // Se le da el siguiente color
                        LvlManager.FromColor = Color.blue;
                        LvlManager.ToColor = Color.cyan;

                        break;
                    case 3:
                        // Se le aumente la velocidad
                        ActualSpeed = 12;
                        InvertProb = 0;
                        LvlManager.FromColor = Color.cyan;
                        LvlManager.ToColor = Color.green;

                        break;
                    // The end game state is signalled to the player script through AllObjectsOut,
                    // and BeginAgain later reads the same flag to restore the level music.
                    case 4:
                        // Se acabó el juego -> El pj sigue corriendo pero ya no se encuentran obstáculos en el juego
                        PjScript.AllObjectsOut = true;

                        // The audio source must be the first child of LvlManager, and the same
                        // child is used in BeginAgain.
                        LvlManager.transform.GetChild(0).GetComponent<AudioSource>().clip = EndingMusic;
                        LvlManager.transform.GetChild(0).GetComponent<AudioSource>().Play();

                        // Se muestra la imágen de end game credits
                        Titles.SetBool("Titles", true);
                        StartCoroutine(EndTitles());

                        break;
                }
            }
        }
        
    }

    /// <summary>
    /// This only sets the Animator parameter for one second, acting as a trigger. The credits
    /// animation itself controls how long they stay on screen.
    /// </summary>
    IEnumerator EndTitles()
    {
        // Espera 1 seg
        yield return new WaitForSeconds(1f);
        // Se desactiva el parámetro de la animación de los créditos
        Titles.SetBool("Titles", false);
    }

    /// <summary>
    /// Setting Transicion before starting this pauses MoverObstaculos for its whole run. Moving
    /// destroyed slots during the wait would hit destroyed objects.
    /// </summary>
    IEnumerator NextLevel()
    {
        // Le da a la animación de speed up la habilitación de empezar a moverse hacia afuera
        SpeedUp.SetBool("Aparecer", true);

        for (int i = 0; i < 6; i++)
        {
            // Se destruyen los 6 obstáculos posibles existentes
            Destroy(ActualObstacle[i]);
        }

        // se le da 1 seg para quelos obstáculos desaparezcan de lao cámara y la animación de desparecer esté total
        yield return new WaitForSeconds(1);

        // DefaultY must be reset before GenerarIniciales, which stacks from it.
        DefaultY = 9.5f;
        Habilitado = true;
        // Generation comes before Transicion is cleared, so the next MoverObstaculos call finds
        // six live objects.
        GenerarIniciales();
        Transicion = null;
        Primeros = true;
        DestroyerScript.CantObst = 0;
        // ToObst and Primeros are restored so the next regeneration reads slot 5 and refills slots
        // 0 to 2 first.
        ToObst = 6;
        LvlManager.MapSprite.GetComponent<Animator>().SetBool("Burst", true);
        SpeedUp.SetBool("Aparecer", false);
    }

    /// <summary>
    /// Rescales the first section of slot i to a height of 9, 12 or 18, with a 1 in 3 chance. It
    /// then shifts the rest of the obstacle and the next spawn height to make room.
    /// </summary>
    void RandomScale(int i)
    {
        // Rutina para setear el random -> el hi es exclusive
        int GetRandomScale()
        {
            RndScale = Random.Range(0, 3);
            switch (RndScale)
            {
                case 0:
                    RndScale = 9;
                    break;
                case 1:
                    RndScale = 12;
                    break;
                case 2:
                    RndScale = 18;
                    break;
            }
            return RndScale;
        }
        
        // Probabilidad de que la primera sección del obstáculo cambie de tamaño
        if (Random.Range(0, 3) == 0)
        {
            // Se le da un tamaño aleatorio entre los 3 posibles con la rutina
            ActualObstacle[i].transform.GetChild(0).localScale = new Vector2(ActualObstacle[i].transform.GetChild(0).localScale.x, GetRandomScale());

            // Se obtiene la cantidad de hijos que posee dicho obstáculo
            Childs = ActualObstacle[i].transform.childCount;

            // Se ciuenta desdel el siguiente de él para no afectar la escala recien aleatorizada
            for (int j = 1; j < Childs; j++)
            {
                // Se obtiene su posición 
                ActualChild = ActualObstacle[i].transform.GetChild(j);
                // Se le suma un redondeo en base a su nueva Y
                SumScale = ((ActualObstacle[i].transform.GetChild(0).localScale.y - 3) * 0.1f);
                // Y se le suma a la posición Y del resto de hijos el valor de dicha suma anterior
                ActualChild.position = new Vector2(ActualChild.position.x, ActualChild.position.y + SumScale);
            }

            // Se le suma a la posición Y del obstáculo pasado en la función el valor de redondeo
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, ActualObstacle[i].transform.position.y + SumScale);

            // Para setear la posición del siguiente obstáculo se suma el doble de la cantidad ya que al estar cambiando la escala
            // todas las posiciones asu alrededor nesecitan estar físicas y espacialmente más ajustada, es por ello que se suma dos
            // veces el redondeo obtenido, haciendo que se ajuste un poco más y quede visible localmente todas las posiciones
            // en donde están todos los hijos del obstáculo, en el juego como de igual manera son todos hijos cuando se cae todo se cae
            // ya que es un Vector2 que nosotros movemos y todos se mueven igual pasa que ajustar visualmente gráfico y geométricamente
            // es más dificil. pero con este arreglo queda preciso y no se muere en el juego en esos lados.
            DefaultY += (SumScale * 2);
        }
    }

    // Se instancia desde el pj para chequear si después de una colisión (que el pj se devolvió no toca el obstáculo) activar a los 
    // movibles de esta forma porque hay veces que necesitan desactivarse si los toca y está bien colocada esta función.
    public void InitMovObstacle(GameObject MobileObstacle)
    {
        MobileObstacle.transform.GetChild(0).GetComponent<Animator>().SetInteger("Move", Random.Range(1, 3));
    }

    void MoverObstaculos()
    {
        // Skipped during NextLevel, while the slots hold destroyed objects.
        if(Transicion == null)
        {
            // Se calcula el desplazamiento de bajada de los obstáculos en este frame
            MoveSpeed = ActualSpeed * Time.deltaTime;

            // All six slots must hold live objects here, or Translate throws.
            for (int i = 0; i < 6; i++)
            {
                // se recorre cada obstáculo existente y se vaa hacia abajo de manera constante
                ActualObstacle[i].transform.Translate(0f, -MoveSpeed, 0f);
            }
        }
    }

    /// <summary>
    /// Full restart to difficulty 1. The music clip is swapped back but not played here.
    /// </summary>
    public void BeginAgain()
    {
        if(PjScript.AllObjectsOut)
        {
            // en caso de que se haya terminado el juego y pasaran a ser créditos
            // se le cambia la música de nuevo al player
            LvlManager.transform.GetChild(0).GetComponent<AudioSource>().clip = LvlMusic;
        }

        // Se destruyen los 6 obstáculos posibles existentes
        for (int i = 0; i < 6; i++)
        {            
            Destroy(ActualObstacle[i]);
        }
        
        // A null check is needed here, because ActualInverter stays null until the first inverter
        // spawns.
        if(ActualInverter != null)
        {
            // IMPORTANTE SE DESTRUYE UN INVERTER SI EXISTE Y SE HABILITA A CREAR MÁS
            Destroy(ActualInverter);
            InverterExist = false;
        }

        // DefaultY is reset before GenerarIniciales, for the same reason as in NextLevel.
        DefaultY = 9.5f;
        ActualSpeed = InitialSpeed;
        DestroyerScript.CantObst = 0;
        ToObst = 6;
        Primeros = true;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        Dificultad = 1;
        ContInhab = 0;

        // Se instancian todas las variables correspondientes a la dificultad 1
        ProbSpecialObst = 6;
        InvertProb = 3;
        MaxInvRnd = 0;
        GenerarIniciales();
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        Habilitado = true;
    }

    // Deshabilita la regeneración de obstáculos al llegar a los segundos de cambio de nivel
    void AumentarDificultad()
    {
        if (Habilitado)
        {
            if (LvlManager.Segundos == 5)
            {
                Habilitado = false;
            }
            else
            {
                if(LvlManager.Segundos == 12)
                {
                    Habilitado = false;
                }                
            }
        }
    }
}
