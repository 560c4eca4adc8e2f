/*
 * Does at run time what a Unity scene file does for the game's first scene or for one test scene.
 * Apply runs first: it parses the settings JSON, writes its values into static fields found by
 * reflection and keeps the parsed object for later. Build or BuildTest then creates each top-level
 * object inactive, fills in the references an inspector would set and calls Activate, so no
 * component awakes before its references are in place. BuildTest reads the settings section named
 * after the test class, so Apply has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Newtonsoft.Json.Linq;
using UIFramework;
using UnityEngine;
using UnityEngine.UI;

// Does the host's part that a Unity scene does: the first scene's objects with their inspector references.
public static class Scene
{
    /// <summary>
    /// Starts empty, so a BuildTest without a prior Apply finds no section and only makes child
    /// objects for the fields.
    /// </summary>
    static JObject s_Setting = new JObject();

    // What a test scene's object holds besides its script.
    static readonly Dictionary<string, Type[]> s_TestComponents = new Dictionary<string, Type[]>
    {
        { "TestPrint", new[] { typeof(Text) } },
    };

    // The buttons a test scene's inspector binds: a button's path under the script's object, then
    // the script's method it calls.
    static readonly Dictionary<string, string[]> s_TestButtons = new Dictionary<string, string[]>
    {
        { "MessagePush", new[] { "m_LoginPanel/btnLogin", "OnLoginClick", "m_RoleInfoPanel/btnRoleInfo", "OnRoleInfoClick" } },
        { "TestPrint", new[] { "m_CleanBtn", "OnCleanBtn" } },
        { "NoticeEdit", new[] { "btnRefresh", "Refresh" } },
        { "BF_OtherTest", new[] { "btnGotoUrl", "gotourl" } },
        { "BF_Sharesdk_test", new[] { "btnShare", "share" } },
    };

    // Points the addresses the code names at this machine: each class's static fields, the fields
    // of a test scene's script when it is built, and under "addresses" the ones named only in code.
    public static void Apply(string settingJson)
    {
        s_Setting = JObject.Parse(settingJson);
        // Each top-level property names a class, and its own properties name that class's static
        // fields.
        foreach (JProperty cls in s_Setting.Properties())
        {
            // "addresses" is a reserved key, not a class name.
            if (cls.Name == "addresses")
            {
                foreach (JProperty a in ((JObject)cls.Value).Properties())
                {
                    // A name that is already present is overwritten.
                    WWW.addresses[a.Name] = (string)a.Value;
                }
                continue;
            }
            // The lookup searches only the assembly that defines Global, so a class inside a
            // namespace must be given by its full name.
            Type type = typeof(Global).Assembly.GetType(cls.Name);
            foreach (JProperty f in ((JObject)cls.Value).Properties())
            {
                // Private statics are included, and a name that matches no static field is skipped
                // without error.
                FieldInfo field = type.GetField(f.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                if (field != null)
                {
                    // ToObject converts the JSON value to the field's own type, so a JSON number
                    // can fill an int or a float field.
                    field.SetValue(null, f.Value.ToObject(field.FieldType));
                }
            }
        }
    }

    static GameObject Add(string name, params Type[] components)
    {
        // The object starts inactive, so its components do not awake until Activate switches it
        // on.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    // Managers that every scene of the game holds.
    static List<GameObject> Managers()
    {
        // The list order is the order in which the objects are activated.
        List<GameObject> all = new List<GameObject>();
        all.Add(Add("EngineFramework", typeof(EngineFramework)));
        all.Add(Add("TimerHandler", typeof(TimerHandler)));
        GameObject sound = Add("SoundControl", typeof(AudioSource), typeof(SoundControl));
        AudioClip clip = Resources.Load<AudioClip>("Sounds/BGM");
        // The clip comes from Resources and is null if that asset is absent; the SoundControl is
        // then given the AudioSource on its own object.
        sound.GetComponent<AudioSource>().clip = clip;
        sound.GetComponent<SoundControl>().audiosource = sound.GetComponent<AudioSource>();
        all.Add(sound);
        GameObject share = Add("ShareControl", typeof(cn.sharesdk.unity3d.ShareSDK), typeof(ShareControl));
        // The share control's reference points to the sibling component added on the same object.
        share.GetComponent<ShareControl>().ssdk = share.GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        all.Add(share);
        all.Add(Add("YMIMMgr", typeof(YMIMMgr)));
        all.Add(Add("SampleTools", typeof(SampleTools)));
        all.Add(Add("BuglyMgr", typeof(BuglyMgr)));
        return all;
    }

    // The first scene: RoomClientHandle.Start shows UIPreLogin.
    public static void Build()
    {
        List<GameObject> all = Managers();

        GameObject camera = Add("Main Camera", typeof(Camera), typeof(CameraController));
        // The MainCamera tag is what Camera.main searches for.
        camera.tag = "MainCamera";
        // At z -10 the camera sits in front of the z 0 plane, and CameraController keeps this z
        // while it follows.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        all.Add(camera);

        GameObject canvas = Add("Canvas", typeof(Canvas));
        // Each UI root becomes a direct child of the canvas, sized to the current screen in
        // pixels.
        foreach (string root in new[] { "FixedUIRoot", "NormalUIRoot", "TopBarUIRoot", "DialogUIRoot", "GuideUIRoot", "SystemTipUIRoot", "SystemDlgUIRoot" })
        {
            RectTransform t = (RectTransform)new GameObject(root).transform;
            t.SetParent(canvas.transform, false);
            t.sizeDelta = new Vector2(Screen.width, Screen.height);
        }
        // The UIManager is added only after the roots exist, and it awakes later along with the
        // canvas.
        canvas.AddComponent<UIManager>();
        all.Add(canvas);

        GameObject logic = Add("GameLogic", typeof(BaseHttp), typeof(GameLogic));
        logic.GetComponent<GameLogic>().httpHolder = logic.GetComponent<BaseHttp>();
        all.Add(logic);

        GameObject room = Add("RoomClientHandle", typeof(RoomClientHandle));
        RoomClientHandle handle = room.GetComponent<RoomClientHandle>();
        // Resources.Load gives null for a missing asset, so any absent prefab leaves its field
        // null.
        handle.preMap1 = Resources.Load<GameObject>("Prefabs/Objects/Map1");
        handle.preMap2 = Resources.Load<GameObject>("Prefabs/Objects/Map2");
        handle.playerPrefab = Resources.Load<GameObject>("Prefabs/Objects/Snake");
        handle.spawnPrefabs.Add(Resources.Load<GameObject>("Prefabs/Objects/FoodArea"));
        all.Add(room);

        all.Add(Add("GameControllerClient", typeof(ColorPool), typeof(GameControllerClient)));

        // This object has no components; it carries only its tag.
        GameObject bodies = Add("SnakeBodyHandler");
        bodies.tag = "SnakeBodyHandler";
        all.Add(bodies);
        GameObject pool = Add("PoolManager", typeof(PoolManager));
        PoolManager pm = pool.GetComponent<PoolManager>();
        pm.snakePrefab = new[] { Resources.Load<GameObject>("Prefabs/Objects/SnakeHead"), Resources.Load<GameObject>("Prefabs/Objects/SnakeBody") };
        pm.foodPrefab = Resources.Load<GameObject>("Prefabs/Objects/Food");
        all.Add(pool);

        GameObject shop = Add("ShopCamera", typeof(Camera));
        shop.tag = "ShopCamera";
        shop.GetComponent<Camera>().enabled = false;
        // The child takes the same name as its parent.
        GameObject shopSnake = new GameObject("ShopCamera");
        shopSnake.transform.SetParent(shop.transform, false);
        shopSnake.AddComponent<ShopSnake>();
        shopSnake.GetComponent<ShopSnake>().headPrefab = Resources.Load<GameObject>("Prefabs/Objects/SnakeHead");
        shopSnake.GetComponent<ShopSnake>().bodyPrefab = Resources.Load<GameObject>("Prefabs/Objects/SnakeBody");
        // Because the child is itself inactive, Activate turning on its parent does not wake
        // ShopSnake; something else must activate it.
        shopSnake.SetActive(false);
        all.Add(shop);

        Activate(all);
    }

    // A test scene: its script on an object under a canvas, each of its unset inspector fields a
    // child object of its own carrying the component the field takes.
    public static void BuildTest(string className)
    {
        List<GameObject> all = Managers();
        GameObject canvas = Add("Canvas", typeof(Canvas));
        // TestRoot and the script's object are active on their own, but they stay inactive in the
        // hierarchy until the canvas is activated.
        GameObject root = new GameObject("TestRoot");
        root.transform.SetParent(canvas.transform, false);
        GameObject test = new GameObject(className);
        test.transform.SetParent(root.transform, false);
        // As in Apply, the class must be named in full and must be in Global's assembly.
        Type type = typeof(Global).Assembly.GetType(className);
        Component script = test.AddComponent(type);
        Type[] components;
        // Some scripts need extra components on their own object, for example a Text for
        // TestPrint.
        if (s_TestComponents.TryGetValue(className, out components))
        {
            foreach (Type t in components)
            {
                test.AddComponent(t);
            }
        }
        // Private instance fields are visited as well, but only settings can fill them.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            JToken value = s_Setting[className] != null ? s_Setting[className][f.Name] : null;
            // A value found in the class's settings section wins over anything else for that
            // field.
            if (value != null)
            {
                f.SetValue(script, value.ToObject(f.FieldType));
            }
            else if (f.IsPublic && f.GetValue(script) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
            {
                // Otherwise only a public field that is still null and typed GameObject or a
                // Component gets a child named after the field; for example a Button field btnOk
                // gets a child "btnOk" carrying a Button.
                GameObject child = new GameObject(f.Name);
                child.transform.SetParent(test.transform, false);
                f.SetValue(script, f.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(f.FieldType));
            }
        }
        string[] buttons;
        if (s_TestButtons.TryGetValue(className, out buttons))
        {
            // Entries come in pairs of path then method name, so the index steps by 2; MessagePush
            // binds "m_LoginPanel/btnLogin" to OnLoginClick and then its second pair.
            for (int i = 0; i < buttons.Length; i += 2)
            {
                Bind(test.transform, buttons[i], script, buttons[i + 1]);
            }
        }
        all.Add(canvas);
        Activate(all);
    }

    // The button at path under parent (made where missing) calls the script's method when clicked.
    static void Bind(Transform parent, string path, Component script, string method)
    {
        // Find looks only at direct children, one path segment at a time, so a child already made
        // for a field with the same name, such as m_LoginPanel, is reused as the path's parent.
        foreach (string name in path.Split('/'))
        {
            Transform t = parent.Find(name);
            if (t == null)
            {
                t = new GameObject(name).transform;
                t.SetParent(parent, false);
            }
            parent = t;
        }
        // An existing Button is reused, for example one already added for a Button-typed field.
        Button button = parent.GetComponent<Button>();
        if (button == null)
        {
            button = parent.gameObject.AddComponent<Button>();
        }
        // CreateDelegate binds the named instance method on the script; it throws if no
        // parameterless void method of that name exists.
        button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), script, method));
    }

    // As a scene loads: every object is awake before any Start runs.
    static void Activate(List<GameObject> all)
    {
        // Objects are switched on in list order, so managers awake before the objects that follow
        // them.
        foreach (GameObject go in all)
        {
            go.SetActive(true);
        }
    }
}
