/*
 * Counts collisions with the current level's obstacles, asks that level's map manager to
 * regenerate obstacles after every third hit, and removes inverter end markers that leave its
 * trigger. Start picks the obstacle tag from LvlManager.ActualLevel, so LvlManager must be
 * assigned before Start runs.
 */
using UnityEngine;

public class ObstacleDestroyer : MonoBehaviour
{
    public int CantObst;
    public int ObjectsLeft;
    string Tag;
    public LevelManager LvlManager;
    public GameObject MapScriptObjet;

    void Start()
    {
        CantObst = 0;
        ObjectsLeft = 3;
        if(LvlManager.ActualLevel == 1)
        {
            Tag = "Obstaculo";
        }
        else
        {
            Tag = "EndObstacle";
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == Tag)
        {
            CantObst++;
            // With ObjectsLeft at 3, hits 3 and 6 regenerate and hit 6 resets the count, so every
            // third hit triggers.
            if(CantObst == ObjectsLeft)
            {
                RegenerarObstaculos();
            }
            else if (CantObst == ObjectsLeft*2)
            {
                RegenerarObstaculos();
                CantObst = 0;
            }
            
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "EndInvert")
        {
            Destroy(collision.gameObject);
            MapScriptObjet.GetComponent<MapManager_4>().InverterExist = false;
        }
    }

    void RegenerarObstaculos()
    {
        // Levels outside 1 to 4 regenerate nothing.
        switch (LvlManager.ActualLevel)
        {
            case 1:
                MapScriptObjet.GetComponent<MapManager>().RegenerarObstaculos();
                break;
            case 2:
                MapScriptObjet.GetComponent<MapManager_2>().RegenerarObstaculos();
                break;
            case 3:
                MapScriptObjet.GetComponent<MapManager_3>().RegenerarObstaculos();
                break;
            case 4:
                MapScriptObjet.GetComponent<MapManager_4>().RegenerarObstaculos();
                break;
        }
    }
}
