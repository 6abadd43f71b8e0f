/*
 * Builds the game's scene without an editor. Load creates each manager and UI screen as a child of
 * the inactive Root. It then gives every MonoBehaviour's null serialized fields a value through
 * Fill and MakeValue, and only after that activates Root, so Awake and OnEnable run on a complete
 * hierarchy. Child, Create and MakeValue share Root and three name tables: s_StartOff decides
 * which new objects start inactive, s_Nesting which object a field's object is parented to, and
 * s_ArrayLengths how long an array field is. LoadSkinStore reads the skin list from a JSON file
 * beside the program.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Does the engine's part of loading the game's scene: creates its objects under an inactive
/// root in an order that keeps Awake's dependencies, fills the null serialized fields as the
/// editor's scene would, then activates the root.
/// </summary>
public static class GameScene
{
    /// <summary>Children that the code only switches on start off, as the prefabs have them.</summary>
    private static readonly HashSet<string> s_StartOff = new HashSet<string>
    {
        "selectButton", "selectedPanel", "lockImage", "newBanner", "conditionArea", "PlatformInfoArea", "platformButton",
        "WatchAdButton", "TryButton", "MultipleSkinButtons", "unlockedInfoPanel", "DeadZone", "ConnectionLostScreen"
    };

    /// <summary>Fields whose object lies inside another field's object in the prefabs.</summary>
    private static readonly Dictionary<string, string> s_Nesting = new Dictionary<string, string>
    {
        { "nextButton", "MultipleSkinButtons" }, { "prevButton", "MultipleSkinButtons" }, { "MultipleSkinColors", "MultipleSkinButtons" },
        { "conditionText", "conditionArea" }, { "conditionRemaining", "conditionArea" }, { "PlatformInfoText", "PlatformInfoArea" },
        { "platformButtonImage", "platformButton" }, { "platformButtonText", "platformButton" },
        { "WatchAdButtonVisual", "WatchAdButton" }, { "TryButtonVisual", "TryButton" },
        { "m_PlayStrongerButton", "m_StartStrongerArea" }, { "m_SmallPlayButton", "m_StartStrongerArea" },
        { "StartStrongerButtonVisual", "m_StartStrongerArea" }, { "StartStrongerExtraText", "m_StartStrongerArea" },
        { "CountDownMessageText", "CountDownMessage" }
    };

    /// <summary>Lengths of the serialized arrays that the code indexes.</summary>
    private static readonly Dictionary<string, int> s_ArrayLengths = new Dictionary<string, int>
    {
        { "MultipleSkinColors", 5 }, { "platformButtonSprites", 4 }, { "TutorialImages", 3 }
    };

    /// <summary>
    /// Fill climbs base types only while they belong to this assembly, and MakeValue reuses an
    /// existing scene component only for types from it.
    /// </summary>
    private static readonly Assembly s_Game = typeof(GameManager).Assembly;

    public static GameObject Root { get; private set; }

    /// <summary>
    /// config.json and Resources/SkinStore.json are both read relative to this folder.
    /// </summary>
    public static string DataFolder => AppContext.BaseDirectory;

    public static void Load()
    {
        EngineLoop.Reset();
        // Root stays inactive while everything below is built and filled, so no component's Awake
        // sees a half-made scene.
        Root = new GameObject("Scene");
        Root.SetActive(false);

        Create<SoundManager>("SoundManager");
        // The config file's absolute path is turned into a file URI string for ConfigUrl.
        Create<ConfigCenter>("ConfigCenter").ConfigUrl = new Uri(Path.Combine(DataFolder, "config.json")).AbsoluteUri;
        Create<Utils>("Utils");
        // The same store is used below to make one skin card per entry.
        SkinStore store = LoadSkinStore();
        Create<SkinStoreManager>("SkinStoreManager").SkinStore = store;
        GameManager gameManager = Create<GameManager>("GameManager");
        gameManager.Values = ScriptableObject.CreateInstance<Values>();
        // Makes one ButtonImages for every UiButtonPlaces value except None, each with two blank
        // sprites. A place P gets sprites named "PFree" and "PVideo".
        gameManager.UiButtonImages = Enum.GetValues(typeof(GameManager.UiButtonPlaces)).Cast<GameManager.UiButtonPlaces>()
            .Where(place => place != GameManager.UiButtonPlaces.None)
            .Select(place => new GameManager.ButtonImages { ButtonLocation = place, ButtonSprites = new[] { new Sprite { name = place + "Free" }, new Sprite { name = place + "Video" } } })
            .ToArray();
        // ShipContainer is a plain child of the GameManager object; the player ship is created
        // under it, and AIPool.Spawn later parents AI ships there too.
        gameManager.ShipContainer = Child(gameManager.transform, "ShipContainer").transform;
        gameManager.Player = Create<PlayerShip>("Player", gameManager.ShipContainer);
        // The player ship is inactive from the start, so it is not running when Root activates.
        gameManager.Player.gameObject.SetActive(false);
        Create<KillNotifierArea>("KillNotifierArea");
        Create<DangerZoneController>("DangerZoneController");
        Create<MissilePool>("MissilePool");
        Create<MissileExplosionPool>("MissileExplosionPool");
        Create<PointTextPool>("PointTextPool");
        Create<PowerFieldPool>("PowerFieldPool");
        Create<HealthBoxPool>("HealthBoxPool");
        Create<AIPool>("AIPool");
        // The screenshot canvas is its own child of Root and is wired to CaptureScreenshot here.
        Create<CaptureScreenshot>("CaptureScreenshot").ScreenshotCanvas = Create<ScreenshotCanvas>("ScreenshotCanvas");

        UIScreenController controller = Create<UIScreenController>("UI");
        // Adding a Canvas gives the object a RectTransform in place of its Transform; the cast on
        // the next line relies on that.
        controller.gameObject.AddComponent<Canvas>();
        ((RectTransform)controller.transform).sizeDelta = new Vector2(1080, 1920);
        // Every public field of UIScreenController whose type derives from MonoBehaviour becomes a
        // child named after the field. Only SkinScreen starts active, for the card setup below, so
        // a new screen field needs no change here.
        foreach (FieldInfo field in typeof(UIScreenController).GetFields().Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
        {
            Component screen = Create(field.FieldType, field.Name, controller.transform);
            screen.gameObject.SetActive(field.FieldType == typeof(SkinScreen));
            field.SetValue(controller, screen);
        }
        // GameScreen gets a Canvas of its own as well.
        controller.GameScreen.gameObject.AddComponent<Canvas>();

        // The cards lie in the skin screen, which is on while the scene loads so that
        // SkinCollection's Awake finds and initializes them before their OnEnable.
        SkinCollection collection = controller.gameObject.AddComponent<SkinCollection>();
        // skinContainer is a plain child of the skin screen and holds the cards.
        collection.skinContainer = Child(controller.SkinScreen.transform, "skinContainer").transform;
        collection.skinContainer.gameObject.AddComponent<GridLayoutGroup>().spacing = new Vector2(20, 20);
        List<SkinSettings> skins = store.skins;
        for (int i = 0; i < skins.Count; i++)
        {
            // Each card is named after its skin asset and keeps its index into store.skins.
            SkinItem card = Create<SkinItem>(skins[i].name, collection.skinContainer);
            card.gameObject.AddComponent<Image>();
            ((RectTransform)card.transform).sizeDelta = new Vector2(200, 200);
            card.skinIndex = i;
            // Only the last card gets showFirstScreen.
            card.showFirstScreen = i == skins.Count - 1;
            // isTry holds only for Condition skins whose condition is Kill or TotalKill.
            card.isTry = skins[i].SkinType == SkinType.Condition && (skins[i].SkinCondition == SkinCondition.Kill || skins[i].SkinCondition == SkinCondition.TotalKill);
        }
        // An animation event reaches only the scripts on the Animator's own object.
        controller.TrySkinPopup.Animator = controller.TrySkinPopup.gameObject.AddComponent<Animator>();

        // Fill runs once every object exists, so a field of a game type can find its scene object.
        // includeInactive is true, so inactive screens are filled too; components that Fill
        // creates are filled by MakeValue itself.
        foreach (MonoBehaviour behaviour in Root.GetComponentsInChildren<MonoBehaviour>(true))
            Fill(behaviour);
        // Puts an event at 0.5 on the "Show" clip that calls OnAnimationEnd on the popup's own
        // object.
        controller.TrySkinPopup.Animator.AddEvent("Show", 0.5f, nameof(TrySkinPopup.OnAnimationEnd));
        // The scene's persistent listener, which runs before those that Awake adds.
        controller.CongratsScreen.InstagramButton.onClick.AddListener(controller.CongratsScreen.ShareOnInstagram);
        // The VideoClip from Fill is blank; it is given a frame count of 300 here.
        controller.TutorialPopup.TutorialVideoClip.frameCount = 300;
        // SSImage exists only once Fill has run, so its size is set after the loop.
        controller.ShareScreenshotScreen.SSImage.rectTransform.sizeDelta = new Vector2(800, 800);

        // SkinScreen is switched off only after Root activates, once SkinCollection's Awake has
        // already seen the cards.
        Root.SetActive(true);
        controller.SkinScreen.gameObject.SetActive(false);
    }

    /// <summary>The skin asset in plain form: a list of SkinSettings, each with its asset name.</summary>
    private static SkinStore LoadSkinStore()
    {
        SkinStore store = ScriptableObject.CreateInstance<SkinStore>();
        store.name = "SkinStore";
        store.skins = new List<SkinSettings>();
        // Each element of the JSON array is written onto a new SkinSettings; fields absent from
        // the JSON keep their defaults.
        foreach (JObject entry in JArray.Parse(File.ReadAllText(Path.Combine(DataFolder, "Resources", "SkinStore.json"))))
        {
            SkinSettings skin = ScriptableObject.CreateInstance<SkinSettings>();
            JsonUtility.FromJsonOverwrite(entry.ToString(), skin);
            // The asset name comes from the Name field and is also the name of the skin's card.
            skin.name = skin.Name;
            // skinSprite is private, so each SkinData gets its blank sprite, named after its
            // SkinName, through reflection.
            foreach (SkinData data in new[] { skin.SkinData }.Concat(skin.MultipleSkinData ?? new SkinData[0]))
                typeof(SkinData).GetField("skinSprite", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, new Sprite { name = data.SkinName });
            // A null MultipleSkinData is read as empty for the sprite loop and then stored as an
            // empty array.
            skin.MultipleSkinData = skin.MultipleSkinData ?? new SkinData[0];
            store.skins.Add(skin);
        }
        return store;
    }

    /// <summary>
    /// Typed form of Create; with no parent the object goes directly under Root.
    /// </summary>
    private static T Create<T>(string name, Transform parent = null) where T : Component => (T)Create(typeof(T), name, parent);

    private static Component Create(Type type, string name, Transform parent)
    {
        // Child's start-off rule applies here too, so a component created on a name in s_StartOff
        // sits on an inactive object.
        return Child(parent ?? Root.transform, name).AddComponent(type);
    }

    private static GameObject Child(Transform parent, string name)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        // Names in s_StartOff start inactive: "lockImage" starts off, "skinContainer" starts on.
        gameObject.SetActive(!s_StartOff.Contains(name));
        return gameObject;
    }

    /// <summary>
    /// Fills the null serialized fields: a UI component or GameObject gets a new child named after
    /// the field, art a blank placeholder, a project class the scene's object of exactly that class
    /// (else a new child with it); arrays are empty or of the length the code indexes.
    /// </summary>
    private static void Fill(MonoBehaviour behaviour)
    {
        // Walks from the runtime type up through its base types while they are in the game's
        // assembly, which skips engine base classes. DeclaredOnly visits each field once, at the
        // type that declares it.
        for (Type type = behaviour.GetType(); type != null && type.Assembly == s_Game; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only public or [SerializeField] fields that are still null are set, so anything
                // Load assigned earlier is kept.
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(behaviour) == null)
                    field.SetValue(behaviour, MakeValue(behaviour, field.Name, field.FieldType));
            }
        }
    }

    private static object MakeValue(MonoBehaviour owner, string name, Type type)
    {
        if (type.IsArray)
        {
            // The length comes from s_ArrayLengths by field name, else 0. Each element is made
            // recursively and named name+index, so MultipleSkinColors gets five elements named
            // MultipleSkinColors0 to MultipleSkinColors4.
            Array array = Array.CreateInstance(type.GetElementType(), s_ArrayLengths.TryGetValue(name, out int length) ? length : 0);
            for (int i = 0; i < array.Length; i++)
                array.SetValue(MakeValue(owner, name + i, type.GetElementType()), i);
            return array;
        }
        // Art types get a blank asset named after the field.
        if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(VideoClip))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type))
            return ScriptableObject.CreateInstance(type);
        // A field that is neither a GameObject nor a Component stays null.
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            return null;
        if (type.Assembly == s_Game)
        {
            // The type must match exactly, so a CoolDownMultifunctionalButton does not serve a
            // CoolDownButton field. The first match anywhere under Root is shared.
            Component existing = Root.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.GetType() == type);
            if (existing != null)
                return existing;
        }
        Transform parent = owner.transform;
        // Trailing digits are stripped so array elements nest like their field:
        // "MultipleSkinColors3" becomes "MultipleSkinColors", which goes inside
        // MultipleSkinButtons.
        string container = s_Nesting.TryGetValue(name.TrimEnd("0123456789".ToCharArray()), out string outer) ? outer : null;
        if (container != null)
            parent = parent.Cast<Transform>().FirstOrDefault(t => t.name == container) ?? Child(parent, container).transform;
        // A child already bearing the name is reused, so fields of one name on one owner share an
        // object.
        GameObject child = parent.Cast<Transform>().FirstOrDefault(t => t.name == name)?.gameObject ?? Child(parent, name);
        if (type == typeof(GameObject))
            return child;
        Component component = child.GetComponent(type) ?? child.AddComponent(type);
        // A component of a game type gets its own fields filled in turn, which builds nested
        // children such as a button's fill image.
        if (component is MonoBehaviour created && type.Assembly == s_Game)
            Fill(created);
        return component;
    }
}
