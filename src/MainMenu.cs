/*
 * Runs the main menu. It spawns one wandering creature per save, each with its saved texture and a
 * collider named by its save id. A click that hits the same object on press and release starts a
 * new game on the object named Jajo, or else loads that save. Menu windows form a back stack in
 * activity: WindowShow pushes, Return pops, and block stops click handling during windows and
 * transitions. Options are stored as a string of digit characters in PlayerPrefs and are read and
 * written by position.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class MainMenu : MonoBehaviour
{
    [Header("State")]
    public List<GameObject> activity;
    [Header("Color")]
    public Color colorSelect;
    [Header("Requirement")]
    public Transform canvas;
    public Animation controllerAnimation;
    public GameObject creatureCollider;
    public Animation eggAnimation;
    public GameObject emptyCreature;
    public GameObject plug;
    public Scrollbar scrollbar;
    public Transform creditText;
    [Header("Window")]
    public GameObject windowGame;
    public GameObject windowMain;
    public GameObject windowLoading;
    bool block;
    Transform choosen;
    GameObject windowOld;
    SceneName sceneName;
    const int control = 0;

    void Start()
    {
        Application.targetFrameRate = 30;
        windowOld = windowMain;
        Info.emptyTransform = new GameObject("Empty").transform;
        Info.path = Application.persistentDataPath + "/";
        // Seeding the option string keeps index 0 readable for OptionGet.
        if (!PlayerPrefs.HasKey("Options")) PlayerPrefs.SetString("Options", "0");
        ControlUpdate(OptionGet(control), -1);
        LoadCreatures();
        if (!Library.plug) Instantiate(plug);
        SetCanvasResolution();
        Library.music.Play(SceneName.Menu);
        if (Progress.id == 0) StartNewGame();
    }
    void Update()
    {
        if (block) return;
        if (Input.GetMouseButtonDown(0))
            Catch();
        else
            if (Input.GetMouseButtonUp(0))
            {
                Transform pressed = choosen;
                // A click counts only when press and release hit the same object.
                if (Catch() && choosen == pressed)
                    if (choosen.name == "Jajo") StartNewGame();
                    else
                        LoadGame();
            }
        if (Input.GetKeyDown(KeyCode.Escape))
            if (activity.Count == 0)
                Quit();
            else
                Return();
    }
    void LoadCreature()
    {
        Progress.Load();
        Vector2 newPosition;
        do newPosition = new Vector2(Random.Range(-10f, 8), Random.Range(-3f, 8));
        while (Physics2D.OverlapPoint(newPosition));
        Creature creature = Instantiate(emptyCreature).GetComponent<Creature>();
        CreatureLoader.Fill(creature, false);
        // emptyCreature must carry an Enemy component, because Begin is called through this cast.
        Enemy enemy = creature as Enemy;
        Texture2D texture = new Texture2D(512, Info.textureHeight);
        texture.LoadImage(File.ReadAllBytes(Progress.TexturePath()));
        texture.Apply();
        Renderer[] renderers = creature.GetComponentsInChildren<Renderer>();
        Material material = new Material(renderers[0].material){ mainTexture = texture };
        foreach (Renderer renderer in renderers)
            if (renderer.material.name == "Cialo (Instance)")
                renderer.material = material;
        GameObject collider = Instantiate(creatureCollider, creature.model);
        // The collider is named with the save id, which LoadGame parses back from the clicked
        // object.
        collider.name = Progress.id.ToString();
        creature.root.localScale *= 0.75f;
        creature.speed = 2;
        enemy.Begin(newPosition);
    }
    void LoadCreatures()
    {
        Progress.id = -1;
        while (Progress.HasNextSave())
            LoadCreature();
    }
    void StartNewGame()
    {
        block = true;
        Progress.Load();
        Progress.points = 5;
        Progress.SaveColors(new Color32[] { Color.white, Color.black });
        controllerAnimation.Play();
        eggAnimation.Play("birth");
        sceneName = SceneName.BodyShapeEditor;
        // Play runs after 2 seconds so the animations play before the scene loads, and block keeps
        // clicks out meanwhile.
        Invoke("Play", 2);
    }
    void LoadGame()
    {
        // int.Parse needs the clicked object to be one of the colliders named by LoadCreature.
        Progress.id = int.Parse(choosen.name);
        Progress.Load();
        sceneName = SceneName.CreatureEditor;
        WindowLoading();
        Play();
        
    }
    void Play()
    {
        Scene.Load(sceneName);
    }
    public void Control(int id)
    {
        ControlUpdate(id, OptionGet(control));
        OptionChange(control, id);
        Return();
    }
    void ControlUpdate(int value, int old)
    {
        Info.controlType = value;
    }
    public int OptionChange(byte id)
    {
        string value = PlayerPrefs.GetString("Options");
        // Toggles the digit at id between '0' and '1' and returns the new value as an int.
        char newChar = (value[id] == '0') ? '1' : '0';
        return OptionChange(id, newChar);
    }
    public int OptionChange(byte id, char @char)
    {
        string value = PlayerPrefs.GetString("Options");
        value = value.ReplaceAt(id, @char);
        PlayerPrefs.SetString("Options", value);
        return @char - '0';
    }
    public int OptionChange(byte id, int valueNew)
    {
        // Only values 0 to 9 map to a single digit character.
        char @char = (char)(valueNew + '0');
        return OptionChange(id, @char);
    }
    public int OptionGet(byte id)
    {
        return PlayerPrefs.GetString("Options")[id] - '0';
    }
    public void WindowLoading()
    {
        WindowShow(windowLoading);
    }
    public void WindowShow(GameObject window)
    {
        window.SetActive(true);
        if (windowOld)
        {
            windowOld.SetActive(false);
            // The previous window is pushed only when the new one is not already on the stack.
            // Going back therefore does not push the window being left.
            if (!activity.Contains(window))
                activity.Add(windowOld);
        }
        windowOld = window;
        block = true;
    }
    void WindowShow(int id)
    {
        WindowShow(canvas.GetChild(id).gameObject);
    }
    void WindowShow(string name)
    {
        WindowShow(canvas.Find(name).gameObject);
    }
    public void WindowThanks()
    {
        Return();
        WindowShow("Thanks");
    }
    public void Return()
    {
        var size = activity.Count;
        if (size == 0) return;
        // Takes the most recent window off the stack, shows it and unblocks clicks.
        GameObject window = activity[size - 1];
        WindowShow(window);
        activity.Remove(window);
        block = false;
    }
    bool Catch()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // This is a 3D raycast, so clickable menu objects need 3D colliders.
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            choosen = hit.transform;
            return true;
        }
        else
        {
            choosen = null;
            return false;
        }
    }
    public void Help()
    {
        Application.OpenURL("https://video.example/help");
    }
    public void Quit()
    {
        Application.Quit();
    }
    public void MoveText()
    {
        // Scrollbar values 0 to 1 move the credits from y 450 to y 1650.
        creditText.localPosition = new Vector2(0, scrollbar.value * 1200 + 450);
    }
    void SetCanvasResolution()
    {
        float offset = (1.777778f - Camera.main.aspect) * 338.9621f;
        // offset is below 1 for aspects above about 1.775. For those screens, including 16:9, the
        // canvas matches height.
        if (offset < 1)
            canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
    }
}
