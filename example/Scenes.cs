// The scenes, built in code the way the scripts expect them: blank placeholder objects, no art.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static readonly List<string> Names = new List<string>();

    public static void Register()
    {
        Names.Clear();
        Scene("Language", Language);
        Scene("MainMenu", MainMenu);
        Scene("Logros", Logros);
        Scene("Settings", Settings);
        Scene("Titles", Titles);
        Scene("Store", Store);
        for (int level = 1; level <= 4; level++)
        {
            int number = level;
            Scene("Nivel " + number, () => Level(number));
        }
    }

    static void Scene(string name, System.Action builder)
    {
        Names.Add(name);
        Engine.RegisterScene(name, builder);
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParentLocal(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    static Text[] Texts(string name, int count, Transform parent = null) =>
        Enumerable.Range(1, count).Select(i => Add<Text>(name + " " + i, parent)).ToArray();

    // A script on its own object, beside the AudioSource that it gets by GetComponent.
    static T Script<T>(string name) where T : MonoBehaviour, new()
    {
        var go = Obj(name);
        go.AddComponent<AudioSource>();
        return go.AddComponent<T>();
    }

    static Animator MainCamera()
    {
        var camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        return camera.AddComponent<Animator>();
    }

    // A screen's transition: an Animator with a LoadLevel beside it.
    static Animator Transition(MenuManager menu = null)
    {
        var go = Obj("ScreenTransition");
        go.AddComponent<LoadLevel>().MenuScript = menu;
        go.AddComponent<FadeEvent>();
        return go.AddComponent<Animator>();
    }

    // A popup: one object with its Animator and its Text.
    static Animator Popup(string name)
    {
        var go = Obj(name);
        go.AddComponent<Text>();
        return go.AddComponent<Animator>();
    }

    static readonly System.Type[] Placeholders = { typeof(Text), typeof(Animator), typeof(AudioSource), typeof(Image), typeof(Slider), typeof(SpriteRenderer), typeof(ParticleSystem) };

    // Fills each unset Text, Animator, AudioSource, AudioClip and similar field with a placeholder named after it.
    static void Fill(MonoBehaviour script)
    {
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.GetValue(script) == null))
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(script, new AudioClip(field.Name));
            else if (Placeholders.Contains(field.FieldType))
                field.SetValue(script, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(field.FieldType).Invoke(Obj(field.Name), null));
        }
    }

    static void Language()
    {
        MainCamera();
        var language = Script<LanguageManager>("LanguageManager");
        language.ScreenTransition = Transition();
        Add<Text>("EnglishButton").text = "English";
        Add<Text>("SpanishButton").text = "Espanol";
    }

    static void MainMenu()
    {
        MainCamera();
        var menu = Script<MenuManager>("MenuManager");
        menu.ScreenTransition = Transition(menu);
        menu.Carriles = Enumerable.Range(0, 7).Select(i => i * 3f).ToArray();
        menu.Speed = 30;
        menu.Records = Texts("Record", 4);
        foreach (var record in menu.Records)
            Add<Text>(record.name + " time", record.transform);
        menu.Conditions = Texts("Condition", 3).Select(t => { t.enabled = false; return t.gameObject; }).ToArray();
        menu.Candando = Enumerable.Range(2, 3).Select(i => Add<Image>("Padlock level " + i).gameObject).ToArray();
        menu.LevelsName = Enumerable.Range(1, 4).Select(i => { var go = Obj("Level name " + i); Texts(go.name + " text", 2, go.transform); return go; }).ToArray();
        var personaje = Obj("Personaje");
        personaje.AddComponent<SpriteRenderer>();
        personaje.AddComponent<AudioSource>();
        Add<ParticleSystem>("Dust", personaje.transform);
        menu.Personaje = personaje.transform;
        menu.CameraPivot = Obj("CameraPivot").transform;
        menu.Mapa = Obj("Mapa").transform;
        for (int i = 0; i < 7; i++)
            Add<SpriteRenderer>("Lane " + i, menu.Mapa);
        Fill(menu);
    }

    static void Logros()
    {
        MainCamera();
        var logros = Script<LogrosManager>("LogrosManager");
        logros.Transition = Transition();
        logros.Candados = Enumerable.Range(1, 5).Select(i => Add<Image>("Lock " + i).gameObject).ToArray();
        logros.Texts = Texts("Text", 12);
    }

    static void Settings()
    {
        MainCamera();
        var settings = Script<SettingsManager>("SettingsManager");
        settings.Transition = Transition();
        settings.Textos = Texts("Text", 4);
        Fill(settings);
        foreach (var (slider, handler) in new[] { (settings.MusicBar, "SetMusicVolume"), (settings.SfxBar, "SetSfxVolume") })
        {
            var wire = slider.gameObject.AddComponent<ValueChanged>();
            wire.Target = settings.gameObject;
            wire.Handler = handler;
        }
    }

    static void Titles()
    {
        MainCamera();
        var credits = Script<CreditsManager>("CreditsManager");
        credits.Transition = Transition();
        credits.Title = Texts("Title", 6);
    }

    static void Store()
    {
        MainCamera();
        var store = Script<StoreManager>("StoreManager");
        store.Transition = Transition();
        store.Donate_txt = Texts("Donate", 3);
        Fill(store);
        Obj("IAP").AddComponent<IAP_Purchase>();
    }

    // A blank box of an obstacle, half a unit high, across the lanes from..to (-1 left, 0 middle, 1 right) at height y.
    static GameObject Part(Transform parent, string tag, int from, int to, float y)
    {
        var go = Obj("Part", parent, (from + to) * 1.5f, y);
        go.tag = tag;
        go.AddComponent<BoxCollider2D>().size = new Vector2((to - from + 1) * 3, 0.5f);
        return go;
    }

    // The section that RandomScale stretches: localScale.y 3 at rest, 0.6 high, its bottom kept as it grows.
    static void Stretchable(Transform parent, int from, int to)
    {
        var go = Part(parent, "Obstaculo", from, to, 0);
        go.transform.localScale = new Vector3(1, 3, 1);
        go.GetComponent<BoxCollider2D>().size = new Vector2((to - from + 1) * 3, 0.2f);
    }

    // An obstacle's root, at the map's middle and above the screen, outside the scene until Instantiate copies it.
    static GameObject Prefab(string name, System.Action<Transform> parts)
    {
        var root = Obj(name, null, 7, 30);
        parts(root.transform);
        Engine.MakePrefab(root);
        return root;
    }

    // Each obstacle keeps one lane free from its bottom to its top, so that one dash and hold passes it.
    static GameObject[] LevelOneObstacles() => new[]
    {
        Prefab("Obstaculo 1", r => Part(r, "Obstaculo", -1, 0, 0)),
        Prefab("Obstaculo 2", r => Part(r, "Obstaculo", 0, 1, 0)),
        Prefab("Obstaculo 3", r => Part(r, "Obstaculo", 0, 0, 0)),
        Prefab("Obstaculo 4", r => { Part(r, "Obstaculo", -1, -1, 0); Part(r, "EndObstacle", 1, 1, 0); }),
        Prefab("Obstaculo 5", r => { Part(r, "Obstaculo", 0, 0, 0); Part(r, "EndObstacle", 0, 0, 1f); }),
    };

    static GameObject[] StretchedObstacles() => new[]
    {
        Prefab("Obstaculo 1", r => { Stretchable(r, -1, 0); Part(r, "Obstaculo", 0, 0, 1f); Part(r, "EndObstacle", -1, 0, 2f); }),
        Prefab("Obstaculo 2", r => { Stretchable(r, 0, 1); Part(r, "EndObstacle", 0, 0, 1f); Part(r, "Obstaculo", 0, 1, 2f); }),
        Prefab("Obstaculo 3", r => { Stretchable(r, 0, 0); Part(r, "EndObstacle", -1, 0, 1f); Part(r, "Obstaculo", 0, 0, 2f); }),
    };

    // Levels 3 and 4: three stretched obstacles, three whose root is the EndObstacle, five moving ones.
    static GameObject[] MovingObstacles()
    {
        var list = StretchedObstacles().ToList();
        foreach (var (name, side) in new[] { ("Obstaculo 1_3", -1), ("Obstaculo 2_3", 1), ("Obstaculo 3_3", 0) })
            list.Add(Prefab(name, r =>
            {
                r.gameObject.tag = "EndObstacle";
                r.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.5f);
                Part(r, "Obstaculo", side, side, 1f);
                Part(r, "Obstaculo", side, side, 2f);
            }));
        // The moving part (child 0, with its Animator) is 2 wide and, at the 1/4.6 height that the managers give, half a
        // unit high; the trigger that starts it spans the map 3 below it.
        for (int i = 1; i <= 5; i++)
            list.Add(Prefab("Obstaculo Movil " + i, r =>
            {
                var part = Obj("Moving part", r);
                part.tag = "Obstaculo";
                part.AddComponent<Animator>();
                part.AddComponent<BoxCollider2D>().size = new Vector2(2, 2.3f);
                var trigger = Obj("Trigger", r, 0, -13.8f);
                trigger.tag = "MobileObstacle";
                var box = trigger.AddComponent<BoxCollider2D>();
                box.size = new Vector2(9, 2.3f);
                box.isTrigger = true;
            }));
        return list.ToArray();
    }

    // Blank triggers that swap the controls, as wide as the map.
    static GameObject Inverter(string name, float y)
    {
        var go = Obj(name, null, 7, y);
        go.tag = "EndInvert";
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(9, 10);
        box.isTrigger = true;
        Engine.MakePrefab(go);
        return go;
    }

    static void Level(int level)
    {
        var cameraAnim = MainCamera();
        var manager = Script<LevelManager>("LevelManager");
        var music = Add<AudioSource>("LevelMusic", manager.transform);
        manager.ActualLevel = level;
        manager.LevelGoal = new[] { 30, 25, 35, 25 }[level - 1];
        manager.LevelAchievement = new[] { 35, 35, 35, 25 }[level - 1];
        manager.LerpSpeed = 2;
        manager.enabled = level != 1;
        manager.ScreenTransition = Transition();
        manager.MapSprite = Add<SpriteRenderer>("MapSprite");
        manager.MapSprite.gameObject.AddComponent<Animator>();
        var record = Popup("RecordTxt");
        var unlocked = Popup("LvlUnlockText");
        var achievement = Popup("AchievementsUnlocked");
        var speedUp = Popup("SpeedUp");
        var next = Popup("NextLvlAt");
        manager.NewRecordTxt = record.GetComponent<Text>();
        manager.LevelUnlockedTxt = unlocked.GetComponent<Text>();
        manager.AchievementTxt = achievement.GetComponent<Text>();
        manager.SpeedUpTxt = speedUp.GetComponent<Text>();
        manager.LevelMusic = music;
        Fill(manager);

        var map = Obj("Map", null, 7, 0);
        var deathScreen = Obj("DeathScreen");
        var body = Obj("Personaje", null, 7, -6.55f);
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        body.AddComponent<AudioSource>();
        body.AddComponent<Animator>();
        var player = body.AddComponent<PersonajeController>();
        player.Carriles = new[] { 4f, 7f, 10f };
        player.CarrilActual = player.CarrilDefault = 1;
        player.DashSpeed = 60;
        player.ReturnSpeed = 60;
        player.MaxStay = 1f;
        player.LvlScript = manager;
        player.MapScript = map;
        player.CameraAnim = cameraAnim;
        player.RecordTxt = record;
        player.PorcentajeTxt = Popup("PorcentajeTxt");
        player.LvlUnlockText = unlocked;
        player.AchievementsUnlocked = achievement;
        player.NextLvlAt = next;
        player.DeathScreen = deathScreen.AddComponent<Animator>();
        var reset = deathScreen.AddComponent<Reset>();
        reset.PjScript = player;
        reset.LvlManager = manager;
        manager.PjScript = player;
        Fill(player);

        var destroyerBox = Obj("ObstacleDestroyer", null, 7, -13);
        destroyerBox.AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
        var destroyer = destroyerBox.AddComponent<ObstacleDestroyer>();
        destroyer.LvlManager = manager;
        destroyer.MapScriptObjet = map;

        // The map's manager: the fields that the four share, then each one's own.
        MonoBehaviour mapScript = level == 1 ? map.AddComponent<MapManager>() : level == 2 ? map.AddComponent<MapManager_2>()
            : level == 3 ? map.AddComponent<MapManager_3>() : (MonoBehaviour)map.AddComponent<MapManager_4>();
        var shared = new (string, object)[]
        {
            ("NextLvlAt", next.GetComponent<Text>()), ("LvlManager", manager), ("DestroyerScript", destroyer), ("SpeedUp", speedUp), ("InitialSpeed", 10f),
            ("Obstaculos", level == 1 ? LevelOneObstacles() : level == 2 ? StretchedObstacles() : MovingObstacles()),
        };
        foreach (var (field, value) in shared)
            mapScript.GetType().GetField(field).SetValue(mapScript, value);
        if (mapScript is MapManager first)
        {
            first.ScreenTransition = manager.ScreenTransition;
            first.TutorialCartel = Popup("TutorialCartel");
            first.TutoTxt = first.TutorialCartel.GetComponent<Text>();
            first.LevelMusic = music;
            first.ActualSpeed = first.InitialSpeed;
            first.ObstacleSeparation = 7;
        }
        if (mapScript is MapManager_4 fourth)
        {
            fourth.PjScript = player;
            fourth.Mapa = map.transform;
            fourth.LvlMusic = music.clip = new AudioClip("LvlMusic");
            fourth.Inverters = new[] { Inverter("Inverter 1", 12), Inverter("Inverter 2", 16) };
            fourth.Titles = Add<Animator>("Titles");
            Texts("Credit", 10, fourth.Titles.transform);
        }
        Fill(mapScript);
    }
}
