/*
 * Runs the third level's obstacle track: six obstacles in a column slide down each frame, and
 * RegenerarObstaculos alternately respawns slots 0-2 and 3-5 above the current top, while seconds
 * 5 and 23 clear Habilitado so the second refill call after each starts NextLevel and a harder
 * setting. Each spawn first picks one of two prefab ranges in SetRandomLimits, stretches obstacles
 * from the first range with RandomScale, then lets RandomSpecialObstacle swap one piece, or the
 * whole obstacle, for a moving variant from slots 6-10 of Obstaculos. ProbSpecialObst sets how
 * often that swap happens and falls as difficulty rises.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapManager_3 : MonoBehaviour {

    //Textos
    public Text NextLvlAt;

    public GameObject[] Obstaculos;

    public LevelManager LvlManager;

    //Colores playquiera
    Color DefaultFrom = Color.cyan;
    Color DefaultTo = Color.blue;
    public float InitialSpeed, ActualSpeed;

    //Referencias
    Transform ActualChild;
    public Animator SpeedUp;

    //Corutinas
    IEnumerator Transicion;
    /// <summary>
    /// ActualMoveObstacle and ActualChild are scratch fields shared by the spawn helpers, holding
    /// the new moving piece and the piece it replaces.
    /// </summary>
    GameObject ActualMoveObstacle;
    GameObject[] ActualObstacle = new GameObject[6];

    //Modificadores de Dificultad atraves del nivel
    int Dificultad = 1;
    float DefaultY = 9.5f;
    bool Primeros = true;
    bool Habilitado = true;

    //Referencias a Scripts
    public ObstacleDestroyer DestroyerScript;

    /// <summary>
    /// ProbSpecialObst is the N in a 1-in-N chance for each spawned obstacle to get a moving piece.
    /// </summary>
    int ToObst, RandomObstacle, Childs, RndScale, FromObst, MinRnd, MaxRnd, ProbSpecialObst;
    int ContInhab;
    float MoveSpeed, SumScale;

    void Start()
    {
        SetNextLvlTxt();
        ActualSpeed = InitialSpeed;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        ToObst = 6;
        // ProbSpecialObst must be set before GenerarIniciales, which reads it; left at its default
        // of 0 the check would not be a 1-in-6 roll.
        ProbSpecialObst = 6;
        GenerarIniciales();
    }

    //Update: SE EJECUTA CONTINUAMENTE
    void Update () {
        MoverObstaculos();
        AumentarDificultad();
	}

    void SetNextLvlTxt()
    {
        if (PlayerPrefs.GetInt("Language") == 0)
                NextLvlAt.text = "Achievement at 30 sec";
        else
                NextLvlAt.text = "Logro en 30 seg";
    }
    
    void GenerarIniciales()
    {
        for (int i = 0; i < 6; i++)
        {
            // Limits are drawn again for every obstacle, so each one independently comes from the
            // 3-6 range one time in four.
            SetRandomLimits();
            RandomObstacle = LvlManager.GetRealRandom(MinRnd, MaxRnd);
            ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
            // Only prefabs below index 3 go through RandomScale, which stretches their child 0.
            if (RandomObstacle < 3)
                RandomScale(i);
            RandomSpecialObstacle(i);
            // Spawn spacing is 6, plus twice any lift RandomScale added.
            DefaultY +=6;
        }
    }

    void RandomSpecialObstacle(int i)
    {
        // Random.Range with ints excludes the upper bound, so ProbSpecialObst 6 gives a 1-in-6
        // chance, 4 gives 1 in 4 and 3 gives 1 in 3.
        if (Random.Range(0, ProbSpecialObst) == 0)
        {
            if (RandomObstacle < 3)
            {
                // Unity names instances after their prefab with (Clone) appended, so these checks
                // choose the layout by the prefab's name.
                if(ActualObstacle[i].name == "Obstaculo 1(Clone)")
                {
                    // For this layout the moving piece replaces child 1 or child 2 at random,
                    // using prefab 8 for child 1 and prefab 9 for child 2.
                    int rndMov = Random.Range(1, 3);
                    ActualChild = ActualObstacle[i].transform.GetChild(rndMov);
                    if (rndMov == 1)
                        ActualMoveObstacle = Instantiate(Obstaculos[8]);
                    else
                        ActualMoveObstacle = Instantiate(Obstaculos[9]);
                    // Parenting makes the moving piece ride with the obstacle, so MoverObstaculos
                    // moves it and destroying the obstacle removes it too. Its height is the
                    // replaced child's y scale divided by 4.6, and it takes that child's local y
                    // at a fixed local x.
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y/4.6f);
                    ActualMoveObstacle.transform.localPosition = new Vector2(-0.164f, ActualChild.localPosition.y);
                }
                else
                if (ActualObstacle[i].name == "Obstaculo 2(Clone)")
                { 
                    ActualChild = ActualObstacle[i].transform.GetChild(1);
                    ActualMoveObstacle = Instantiate(Obstaculos[9]);
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y /4.6f);
                    ActualMoveObstacle.transform.localPosition = new Vector2(-0.147f, ActualChild.localPosition.y);
                }
                else
                {
                    ActualChild = ActualObstacle[i].transform.GetChild(1);
                    ActualMoveObstacle = Instantiate(Obstaculos[8]);
                    ActualMoveObstacle.transform.parent = ActualObstacle[i].transform;
                    ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);
                    ActualMoveObstacle.transform.localPosition = new Vector2(-4.86f, ActualChild.localPosition.y);
                }
            }
            else {
                // For the second range the whole obstacle is swapped: a moving prefab chosen by
                // name is placed at its position, scaled from its y scale over 4.6 and stored in
                // the slot, so the old obstacle becomes ActualChild and is destroyed below.
                if(ActualObstacle[i].name == "Obstaculo 1_3(Clone)")
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[10]);
                }
                else if(ActualObstacle[i].name == "Obstaculo 2_3(Clone)")
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[7]);
                }
                else
                {
                    ActualMoveObstacle = Instantiate(Obstaculos[6]);
                }
                ActualChild = ActualObstacle[i].transform;
                ActualMoveObstacle.transform.position = new Vector2(ActualChild.position.x, ActualChild.position.y);
                ActualMoveObstacle.transform.localScale = new Vector2(ActualMoveObstacle.transform.localScale.x, ActualChild.transform.localScale.y / 4.6f);
                ActualObstacle[i] = ActualMoveObstacle;
            }
            // The EndObstacle tag moves to the new piece's child 0 before the replaced object is
            // destroyed, so the tag is not lost with it.
            if (ActualChild.gameObject.tag == "EndObstacle")
                ActualMoveObstacle.transform.GetChild(0).tag = "EndObstacle";
            Destroy(ActualChild.gameObject);
        }
    }

    void SetRandomLimits()
    {
        // Random.Range(0, 4) gives 0 one time in four, choosing the 3-6 range; otherwise the 0-3
        // range is passed to LvlManager.GetRealRandom.
        if(Random.Range(0, 4) == 0)
        {
            MinRnd = 3;
            MaxRnd = 6;
        }
        else
        {
            MinRnd = 0;
            MaxRnd = 3;
        }
    }

    public void RegenerarObstaculos()
    {
        if (Habilitado)
        {
            // The next half starts 6 above the current top plus a tenth of its stretch beyond 3,
            // taken from child 0, or from the object's own y scale when it has no children.
            // Example: a top at y 30 with child 0 at 12 puts the next obstacle at 30 + 6 + 0.9 =
            // 36.9.
            DefaultY = ActualObstacle[ToObst - 1].transform.position.y + 6f;
            if(ActualObstacle[ToObst - 1].transform.childCount > 0)
                DefaultY += (ActualObstacle[ToObst - 1].transform.GetChild(0).localScale.y - 3) * .1f;
            else
                DefaultY += (ActualObstacle[ToObst - 1].transform.localScale.y - 3) * .1f;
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
                Destroy(ActualObstacle[i]);
                SetRandomLimits();
                RandomObstacle = LvlManager.GetRealRandom(MinRnd, MaxRnd);
                ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
                ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
                if (RandomObstacle < 3)
                    RandomScale(i);
                RandomSpecialObstacle(i);
                DefaultY += 6f;
            }
        }

        else
        {
            ContInhab++;
            if (ContInhab == 2)
            {
                Transicion = NextLevel();
                StartCoroutine(Transicion);
                ContInhab = 0;
                Dificultad++;
                switch (Dificultad)
                {
                    case 2:
                        ActualSpeed = 12;
                        // Moving pieces grow more common with difficulty: 1 in 4 at level 2 and 1
                        // in 3 at level 3.
                        ProbSpecialObst = 4;
                        LvlManager.FromColor = Color.magenta;
                        LvlManager.ToColor = Color.red;
                        break;
                    case 3:
                        ActualSpeed = 13;
                        ProbSpecialObst = 3;
                        LvlManager.FromColor = Color.red;
                        LvlManager.ToColor = Color.yellow;
                        break;
                }
            }
        }
    }

    IEnumerator NextLevel()
    {
        SpeedUp.SetBool("Aparecer", true);
        // Transicion stays non-null during the one-second wait, so MoverObstaculos skips the
        // destroyed slots.
        for (int i = 0; i < 6; i++)
        {
            Destroy(ActualObstacle[i]);
        }
        yield return new WaitForSeconds(1);
        // Start values come back, so the new column begins at y 9.5 and the next refill reads slot
        // 5 and rebuilds slots 0-2.
        DefaultY = 9.5f;
        Habilitado = true;
        GenerarIniciales();
        Transicion = null;
        Primeros = true;
        DestroyerScript.CantObst = 0;
        ToObst = 6;
        LvlManager.MapSprite.GetComponent<Animator>().SetBool("Burst", true);
        SpeedUp.SetBool("Aparecer", false);
    }

    void RandomScale(int i)
    {        
        // Same stretch as the second level, but DefaultY rises by twice the lift: a stretch to 18
        // gives SumScale 1.5, lifts the whole obstacle 1.5 and its other children 1.5 more than
        // child 0, and adds 3 to DefaultY.
        if (Random.Range(0, 3) == 0)
        {
            ActualObstacle[i].transform.GetChild(0).localScale = new Vector2(ActualObstacle[i].transform.GetChild(0).localScale.x, GetRandomScale());
            Childs = ActualObstacle[i].transform.childCount;
            for (int j = 1; j < Childs; j++)
            {
                ActualChild = ActualObstacle[i].transform.GetChild(j);
                SumScale = (ActualObstacle[i].transform.GetChild(0).localScale.y - 3) * .1f;
                ActualChild.position = new Vector2(ActualChild.position.x, ActualChild.position.y + SumScale);
            }
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, ActualObstacle[i].transform.position.y + SumScale);
            DefaultY += SumScale*2;
        }
    }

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

    public void InitMovObstacle(GameObject MobileObstacle)
    {
        // Sets the Move parameter on child 0's Animator to 1 or 2, because the int upper bound 3
        // is excluded.
        MobileObstacle.transform.GetChild(0).GetComponent<Animator>().SetInteger("Move",Random.Range(1,3));
    }

    void MoverObstaculos()
    {
        if (Transicion == null)
        {
            MoveSpeed = ActualSpeed * Time.deltaTime;
            for (int i = 0; i < 6; i++)
                ActualObstacle[i].transform.Translate(0, -MoveSpeed, 0);
        }
    }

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
        // ProbSpecialObst returns to 6 before GenerarIniciales, which reads it along with
        // DefaultY.
        ProbSpecialObst = 6;
        GenerarIniciales();
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        Habilitado = true;
    }

    void AumentarDificultad()
    {
        if (Habilitado)
        {
            switch (LvlManager.Segundos)
            {
                // Clearing Habilitado at seconds 5 and 23 gives two difficulty steps, each started
                // on the second refill call after it.
                case 5:
                    Habilitado = false;
                    break;
                case 23:
                    Habilitado = false;
                    break;
            }
        }
    }
}
