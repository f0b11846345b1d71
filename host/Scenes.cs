/*
 * Builds each scene in code, standing in for the editor's scene files. Build adds a camera, then
 * creates the objects for the named scene and fills the component fields that the game scripts use
 * with placeholder objects. Objects passed through Engine.Asset become templates, kept out of
 * Engine.Objects and out of frames. The Game scene also needs the 40 map text files that
 * MapGenerator writes; without them it holds only its camera.
 */
using System.IO;
using System.Linq;
using Script.Map;
using UnityEngine;
using UnityEngine.UI;

// The scenes as the editor's scene files would hold them; art is a blank placeholder.
public static class Scenes
{
    /// <summary>
    /// The order is the land id: Creator builds lands in this order and Game's map paths index into
    /// it.
    /// </summary>
    static readonly string[] landNames = { "Meadow", "Forest", "Desert", "Swamp", "Tundra" };

    /// <summary>
    /// A name with no case gets only the camera.
    /// </summary>
    public static void Build(string name)
    {
        System.Console.WriteLine("Scene " + name);
        Add<Camera>("Main Camera");
        switch (name)
        {
            case "Menu": Menu(); break;
            case "BodyShapeEditor": BodyShapeEditor(); break;
            case "Game": Game(); break;
            case "MapGenerator":
                MapGenerator generator = Add<MapGenerator>("MapGenerator");
                // The generator is given 64 by 64.
                generator.width = generator.height = 64;
                generator.mapCreator = Creator();
                break;
        }
    }
    static void Menu()
    {
        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.activity = new();
        Transform canvas = menu.canvas = Add<CanvasScaler>("Canvas").transform;
        menu.windowMain = Make("Main", canvas);
        // Windows other than Main start inactive through Make's last argument.
        menu.windowGame = Make("Game", canvas, 0, false);
        menu.windowLoading = Make("Loading", canvas, 0, false);
        Transform thanks = Make("Thanks", canvas, 0, false).transform;
        menu.scrollbar = Add<Scrollbar>("Scrollbar", thanks);
        menu.creditText = Make("CreditText", thanks).transform;
        menu.controllerAnimation = Add<Animation>("Controller");
        menu.eggAnimation = Sphere("Jajo", -6, 1.5f).AddComponent<Animation>();
        // Asset keeps the template out of Engine.Live and Engine.Wake, so the template itself
        // never gets Awake, Start or Update.
        menu.emptyCreature = Engine.Asset(Creature<Enemy>("EmptyCreature", 2, false).gameObject);
        menu.creatureCollider = Engine.Asset(Sphere("CreatureCollider", 0, 1));
        menu.plug = Engine.Asset(Add<Plug>("Plug").gameObject);
        Music music = Add<Music>("Music");
        music.source = music.gameObject.AddComponent<AudioSource>();
        music.clips = new[] { new AudioClip(), new AudioClip(), new AudioClip(), new AudioClip() };
    }
    static void BodyShapeEditor()
    {
        BodyShapeController controller = Add<BodyShapeController>("BodyShapeController");
        // The texture is 512 by Info.textureHeight, which is 256.
        controller.beginningTexture = new Texture2D(512, Info.textureHeight);
        controller.selectionOfFoodType = Make("Selection").transform;
        controller.skeleton = Bones(Make("Skeleton").transform);
        controller.slidersParent = Make("Sliders").transform;
        MySlider slider = Add<MySlider>("Slider");
        slider.maxValue = 2;
        slider.value = 1;
        controller.sliderPrefab = Engine.Asset(slider.gameObject);
        Make("Plant", null, 2);
        Make("Meat", null, -2);
    }
    static void Game()
    {
        // Stage s is map s % 8 of the land Initializer picks for it.
        string[] maps = Enumerable.Range(0, 40).Select(s =>
            "Assets/Resources/Maps/" + landNames[new[] { 2, 4, 0, 3, 1 }[s / 8]] + "/" + s % 8 + ".txt").ToArray();
        // For s = 9, s / 8 = 1 picks index 4, Tundra, and 9 % 8 = 1, so the path ends
        // Tundra/1.txt; if any of the 40 files is missing, the scene keeps only its camera.
        if (!maps.All(File.Exists))
        {
            System.Console.WriteLine("No maps: run `dotnet run --project host -- MapGenerator` first");
            return;
        }
        Initializer initializer = Add<Initializer>("Initializer");
        Transform canvas = initializer.canvas = Make("Canvas").transform;
        Controller controller = initializer.controller = Add<Controller>("Controller");
        controller.menu = Make("Menu", canvas, 0, false);
        controller.gameOver = Make("GameOver", canvas, 0, false);
        Add<Text>("Text", controller.gameOver.transform);
        Make("Revive", controller.gameOver.transform);
        controller.pauseIcon = Make("PauseIcon", canvas, 500);
        controller.loadingText = Make("LoadingText", canvas, 0, false);
        controller.enemySound = Engine.Asset(Add<AudioSource>("EnemySound").gameObject);
        initializer.mapCreator = Creator();
        Player player = initializer.player = Creature<Player>("Player", 6, false);
        CreatureController creatures = player.creatureController = Add<CreatureController>("CreatureController");
        creatures.transform = creatures.gameObject.transform;
        Trigger(creatures.gameObject, 30);
        UI ui = initializer.ui = Add<UI>("UI");
        // The bars sit at local y 480 and 440 on the canvas.
        ui.healthBar = Make("HealthBar", canvas, 480).transform;
        ui.staminaBar = Make("StaminaBar", canvas, 440).transform;
        Add<MushroomController>("MushroomController");
        // Each prefab comes from a separate call, so the 23 meat-eaters of speed 4 and the 11
        // plant-eaters of speed 3 share no components.
        initializer.meatEnemies = Prefabs(23, i => Creature<Enemy>("MeatEater", 4, true).gameObject);
        initializer.plantEnemies = Prefabs(11, i => Creature<Enemy>("PlantEater", 3, false).gameObject);
        initializer.textMaps = maps.Select(f => new TextAsset(File.ReadAllText(f))).ToArray();
        Animation stageInfo = initializer.stageInfoAnimation = Add<Animation>("StageInfo", canvas);
        stageInfo.clip = new AnimationClip { length = 2 };
        initializer.stageInfoText = stageInfo.gameObject.AddComponent<Text>();
    }
    static MapCreator Creator()
    {
        MapCreator creator = Add<MapCreator>("MapCreator");
        // Each land gets 2 food, 3 environment and 2 mushroom prefabs, so MapCreator keys 1 and 2
        // pick food and keys 3 to 5 pick environment.
        creator.lands = landNames.Select(name => new Land
        {
            Name = name,
            food = Prefabs(2, i => Make(name + "Food" + i)),
            environment = Prefabs(3, i => Make(name + "Environment" + i)),
            mushrooms = Prefabs(2, i =>
            {
                Fruit fruit = Add<Fruit>(name + "Mushroom" + i);
                // Mushrooms give 0.1 DNA each and carry a trigger of radius 0.5.
                fruit.food = new Food { dna = 0.1f };
                Trigger(fruit.gameObject, 0.5f);
                return fruit.gameObject;
            })
        }).ToArray();
        return creator;
    }
    // Root object with the script, collider, body, meat and animation; "Root" -> "Model" -> bones.
    static T Creature<T>(string name, float speed, bool meatEater) where T : Creature
    {
        // The root object gets a trigger of radius 1, next to the body and a Carrion that points
        // back to the creature.
        T creature = Add<T>(name);
        GameObject gameObject = creature.gameObject;
        Trigger(gameObject, 1);
        creature.rigidbody = gameObject.AddComponent<Rigidbody2D>();
        creature.carrion = gameObject.AddComponent<Carrion>();
        creature.carrion.creature = creature;
        // A carcass's Food holds 0.25 DNA.
        creature.carrion.food = new Food { dna = 0.25f };
        gameObject.AddComponent<AnimationController>();
        creature.root = Make("Root", creature.transform).transform;
        creature.model = Make("Model", creature.root).transform;
        // Bones go under Model, which is the transform the creature animates; Model itself sits
        // under Root.
        creature.skeleton = Bones(creature.model);
        creature.health = creature.maxHealth = 100;
        creature.speed = speed;
        creature.meatEater = meatEater;
        creature.animationLength = 10;
        return creature;
    }
    static Transform[] Bones(Transform parent)
    {
        // All four bones share one Material; reading a bone's material property gives that bone
        // its own copy.
        Material material = new Material { name = "Cialo" };
        return Enumerable.Range(0, 4).Select(i =>
        {
            // Bone i sits at local y = i, so Bone3 is 3 units above Model.
            Renderer bone = Add<Renderer>("Bone" + i, parent, i);
            bone.sharedMaterial = material;
            return bone.transform;
        }).ToArray();
    }
    static GameObject[] Prefabs(int count, System.Func<int, GameObject> make)
    {
        return Enumerable.Range(0, count).Select(i => Engine.Asset(make(i))).ToArray();
    }
    static GameObject Sphere(string name, float y, float radius)
    {
        // This is a 3D sphere collider, unlike the 2D triggers used elsewhere.
        SphereCollider collider = Add<SphereCollider>(name, null, y);
        collider.radius = radius;
        return collider.gameObject;
    }
    static void Trigger(GameObject gameObject, float radius)
    {
        CircleCollider2D collider = gameObject.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
    }
    static T Add<T>(string name, Transform parent = null, float y = 0) where T : Component
    {
        return Make(name, parent, y).AddComponent<T>();
    }
    static GameObject Make(string name, Transform parent = null, float y = 0, bool active = true)
    {
        GameObject gameObject = new(name);
        // The parent is set before localPosition, so y is relative to the parent; with a null
        // parent it is a world y.
        gameObject.transform.parent = parent;
        gameObject.transform.localPosition = new Vector3(0, y);
        gameObject.SetActive(active);
        return gameObject;
    }
}
