/*
 * Runs the second level's obstacle track the same way as the first: six obstacles in a column
 * slide down each frame, RegenerarObstaculos alternately respawns slots 0-2 and 3-5 above the
 * current top, and seconds 5 and 23 of LvlManager.Segundos clear Habilitado so the second refill
 * call after each starts NextLevel and the next difficulty. Play starts straight from Start,
 * prefabs are drawn with LvlManager.GetRealRandom(0, 3), and one obstacle in three gets a
 * stretched first child through RandomScale, which also pushes later obstacles up.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MapManager_2 : MonoBehaviour {

    //Textos
    public Text NextLvlAt;

    public LevelManager LvlManager;

    //Colores playquiera
    Color DefaultFrom = Color.yellow;
    Color DefaultTo = Color.green;

    //Objetos Relacionados al nivel
    public GameObject[] Obstaculos;

    //Modificadores de Dificultad atraves del nivel
    int Dificultad = 1;
    float DefaultY = 9.5f;
    bool Primeros = true;
    /// <summary>
    /// While false, RegenerarObstaculos stops refilling and counts calls toward the level
    /// transition.
    /// </summary>
    bool Habilitado = true;

    //Referencias
    Transform ActualChild;
    public Animator SpeedUp;

    //Corutinas
    IEnumerator Transicion;

    //Variables
    public float InitialSpeed, ActualSpeed;

    int RandomObstacle, FromObst, ToObst, RndScale, Childs, ContInhab;
    float MoveSpeed, SumScale;
    GameObject[] ActualObstacle = new GameObject[6];

    //Referencias a Scripts
    public ObstacleDestroyer DestroyerScript;

    void Start()
    {
        SetNextLvlTxt();
        ActualSpeed = InitialSpeed;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        GenerarIniciales();
        // GenerarIniciales does not read ToObst, so setting it afterwards still makes the first
        // refill read slot 5 and rebuild slots 0-2.
        ToObst = 6;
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
            if (PlayerPrefs.GetInt("Lvl3Unlocked") == 1)
                NextLvlAt.text = "Achievement at 35 sec";
            else
                NextLvlAt.text = "Next lvl at 25 sec";
        }
        else
        {
            if (PlayerPrefs.GetInt("Lvl3Unlocked") == 1)
                NextLvlAt.text = "Logro en 35 seg";
            else
                NextLvlAt.text = "Siguien nivel en 25 seg";
        }
    }

    void GenerarIniciales()
    {
        for (int i = 0; i < 6; i++)
        {
            RandomObstacle = LvlManager.GetRealRandom(0, 3);
            ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
            ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
            // RandomScale runs before DefaultY moves on, so any lift it adds to DefaultY also
            // raises every later obstacle.
            RandomScale(i);
            DefaultY += 8;
        }
    }

    void RandomScale(int i)
    {
        // One call in three stretches child 0. Example: a stretch to 12 gives SumScale (12 - 3) *
        // 0.1 = 0.9; each other child is raised 0.9, then the root is raised 0.9 and carries them
        // along, so they sit 0.9 above their old place next to child 0, the whole obstacle is 0.9
        // higher, and DefaultY grows by 0.9.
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
            DefaultY += SumScale;
        }
    }

    int GetRandomScale()
    {
        // Random.Range with int bounds excludes the upper one, so 0, 1 and 2 map to heights 9, 12
        // and 18 and every case is covered.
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

    void MoverObstaculos()
    {
        if (Transicion == null)
        {
            MoveSpeed = ActualSpeed * Time.deltaTime;
            for (int i = 0; i < 6; i++)
                ActualObstacle[i].transform.Translate(0, -MoveSpeed, 0);
        }
    }

    public void RegenerarObstaculos()
    {
        if (Habilitado)
        {
            // The new half starts 6 above the current top plus a tenth of that top's stretch
            // beyond 3: a top at y 40 whose child 0 is 18 high puts the next one at 40 + 6 + 1.5 =
            // 47.5, and each after it at least 8 further up.
            DefaultY = ActualObstacle[ToObst - 1].transform.position.y + 6;
            DefaultY += (ActualObstacle[ToObst - 1].transform.GetChild(0).localScale.y - 3) * .1f;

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
                RandomObstacle = LvlManager.GetRealRandom(0, 3);
                ActualObstacle[i] = Instantiate(Obstaculos[RandomObstacle]);
                ActualObstacle[i].transform.position = new Vector2(ActualObstacle[i].transform.position.x, DefaultY);
                RandomScale(i);
                DefaultY += 8;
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
                // Only difficulties 2 and 3 change speed and colors; any higher value keeps the
                // current ones.
                switch (Dificultad)
                {
                    case 2:
                        ActualSpeed = 13;
                        LvlManager.FromColor = Color.magenta;
                        LvlManager.ToColor = Color.red;
                        break;
                    case 3:
                        ActualSpeed = 14;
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
        for (int i = 0; i < 6; i++)
        {
            // Transicion stays non-null during the one-second wait, so MoverObstaculos skips the
            // destroyed slots.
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
        SpeedUp.SetBool("Aparecer", false);
        LvlManager.MapSprite.GetComponent<Animator>().SetBool("Burst", true);
    }

    public void BeginAgain()
    {
        for (int i = 0; i < 6; i++)
        {
            Destroy(ActualObstacle[i]);
        }
        DefaultY = 9.5f;
        ActualSpeed = InitialSpeed;
        // Of the fields reset here, GenerarIniciales reads only DefaultY, so the rest can follow
        // it.
        GenerarIniciales();
        DestroyerScript.CantObst = 0;
        ToObst = 6;
        Primeros = true;
        LvlManager.FromColor = DefaultFrom;
        LvlManager.ToColor = DefaultTo;
        Dificultad = 1;
        ContInhab = 0;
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
