/*
 * Creates each manager and UI component on one inactive root, then fills their public fields by
 * reflection. It also builds the inactive objects the game spawns from and lays out the parts a
 * scene file would place by hand. Only then does it activate the root, so every Awake sees a wired
 * scene. Components are registered by type name in components, which Program reads, and screens
 * collects each component that Wire gave a CanvasGroup. Build clears both registries first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game's scene as the scene file holds it: one object per screen and manager, each public
    /// field wired (blank placeholders for art, the prefabs the code spawns), screens under their
    /// CanvasGroup, then activates it.
    /// </summary>
    public static class Scene
    {
        /// <summary>The scene's component of each type, by type name.</summary>
        public static readonly Dictionary<string, Component> components = new Dictionary<string, Component>();

        /// <summary>Screens with their own CanvasGroup, in the order built.</summary>
        public static readonly List<Component> screens = new List<Component>();

        /// <summary>
        /// These are the clip names given to every AudioClip[] field that Wire fills. Sound calls
        /// pass the same names, as AppStoreScoreUICtrl does with the first entry.
        /// </summary>
        private static readonly string[] sounds = { "点击", "奖励", "刷分", "分数刷完", "分数点提示", "新纪录", "弹球归位", "消除顶行" };

        /// <summary>Managers in the order they wake; GenerateBall comes last, as its Start raises the first start.</summary>
        private static readonly Type[] managers =
        {
            typeof(PlayerData), typeof(SpawnPool), typeof(Camera), typeof(VibratorCtrl), typeof(AdMgr), typeof(ZALNERIO.IAPCtrl),
            typeof(HwInterstitialAd), typeof(HwRewardedVideoAd), typeof(Leaderboard), typeof(GoogleAnalytics), typeof(GravityController),
        };

        /// <summary>
        /// These are created under the Canvas in this order.
        /// </summary>
        private static readonly Type[] uiParts =
        {
            typeof(LoadingUICtrl), typeof(BeginUI), typeof(GameUI), typeof(MainUI), typeof(HighScorUICtrl), typeof(FPS), typeof(StartClickBtn),
            typeof(PauseUI), typeof(OverUI), typeof(AwardUI), typeof(GetAwardUI), typeof(GetExtraAwardUI), typeof(GetSkinUI), typeof(UnlockSkinUI),
            typeof(BallSkinUI), typeof(BgSkinUI), typeof(SettingUI), typeof(LanguageCtrl), typeof(VipUICtrl), typeof(NetWorkOnUICtrl),
            typeof(NetWorkOffUICtrl), typeof(RankInfo), typeof(AppStoreScoreUICtrl),
        };

        /// <summary>
        /// Builds and activates the scene. The ad config address comes from the environment variable
        /// AD_CONFIG_URL; without it no config is fetched and the ads run on zeros.
        /// </summary>
        public static void Build()
        {
            components.Clear();
            screens.Clear();
            // When the variable is unset, the URL is the empty string.
            Config_Android.SERVER_URL = Environment.GetEnvironmentVariable("AD_CONFIG_URL") ?? "";
            GameObject root = new GameObject("Scene");
            // The root stays inactive while parts are added, so no Awake or OnEnable runs until
            // the root is activated at the end, after every field is set.
            root.SetActive(false);
            GameObject prefabs = new GameObject("Prefabs");
            // The Prefabs object is never activated, so the components on the spawn templates do
            // not wake as scene objects.
            prefabs.SetActive(false);

            // Managers come first, so the Camera exists when the canvas asks for it below.
            foreach (Type t in managers) Add(t, root.transform);
            Canvas canvas = (Canvas)Add(typeof(Canvas), root.transform);
            canvas.worldCamera = (Camera)components["Camera"];
            foreach (Type t in uiParts) Add(t, canvas.transform);
            Add(typeof(BallProjector), root.transform);
            Add(typeof(ShootTriger), root.transform);
            Add(typeof(GenerateBall), root.transform);

            // Prefab components are not registered in components, so Wire never reaches them.
            // Their references are set here by hand.
            GameObject ball = Prefab("Ball", prefabs, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Ball));
            Ball b = ball.GetComponent<Ball>();
            b.rigid = ball.GetComponent<Rigidbody2D>();
            b.circleCollider = ball.GetComponent<CircleCollider2D>();
            b.SR = Child<SpriteRenderer>(ball, "SR");
            GenerateBall generate = (GenerateBall)components["GenerateBall"];
            generate.BallPerfab = ball;
            ((BeginUI)components["BeginUI"]).BallPerfab = ball;
            generate.BlockPerfab_0 = Block("Block_0", prefabs);
            generate.BlockPerfab_1 = Block("Block_1", prefabs);
            generate.BlockPerfab_2 = Block("Block_2", prefabs);
            generate.BlockPerfab_3 = Block("Block_3", prefabs);
            generate.boxPerfab = Block("Box", prefabs);
            generate.PropPerfab = Prefab("Prop", prefabs, typeof(Collider2D), typeof(Prop));
            // A trigger collider lets balls pass through a prop and report a trigger instead of
            // bouncing.
            generate.PropPerfab.GetComponent<Collider2D>().isTrigger = true;
            Child<SpriteRenderer>(generate.PropPerfab, "SR");
            generate.boxAnima = Prefab("BoxAnima", prefabs, typeof(BoxAnimaMoveCtrl));
            generate.clearTopBlue = Effect("ClearTopBlue", prefabs);
            generate.clearTopRed = Effect("ClearTopRed", prefabs);
            generate.reduceScoreBlueGO = Effect("ReduceScoreBlue", prefabs);
            generate.reduceScoreRedGO = Effect("ReduceScoreRed", prefabs);

            // The loop wires every registered component. Fields that are already set are kept,
            // except Color fields and empty sprite or image lists.
            foreach (Component c in components.Values) Wire(c);
            // These transforms exist only after Wire, which creates a child for each Transform
            // field. The ball entry and the projector both sit at y 6.5.
            generate.addBallTrans.position = new Vector3(0, 6.5f);
            generate.boxTargetTrans.position = new Vector3(2.1f, 4.8f);
            ((BallProjector)components["BallProjector"]).projectTrans.position = new Vector3(0, 6.5f);
            BeginUI begin = (BeginUI)components["BeginUI"];
            // Label turns addBall into a TextCtrl with isAddBall set. The textctrl labels on three
            // screens are hidden by disabling their Text.
            Label(begin.addBall);
            begin.textctrl.text.enabled = false;
            ((SettingUI)components["SettingUI"]).textctrl.text.enabled = false;
            ((PauseUI)components["PauseUI"]).textctrl.text.enabled = false;
            VipUICtrl vip = (VipUICtrl)components["VipUICtrl"];
            Label(vip.buyByMoneyText);
            // The open buttons move onto the screens where a player presses them. TakesInput then
            // follows that screen's CanvasGroup, not the one of the screen the button opens.
            vip.openBtn.transform.parent = begin.transform;
            vip.pauseOpenBtn.transform.parent = components["PauseUI"].transform;
            LanguageCtrl language = (LanguageCtrl)components["LanguageCtrl"];
            language.openBtn.transform.parent = components["SettingUI"].transform;
            ToggleGroup languages = language.gameObject.AddComponent<ToggleGroup>();
            // Each Language except none gets an item under LanguageCtrl, so Program.Toggle finds
            // it with GetComponentsInChildren. Wire creates the item's toggle, and joining the one
            // ToggleGroup makes the choice exclusive.
            foreach (Language l in Enum.GetValues(typeof(Language)))
            {
                if (l == Language.none) continue;
                LanguageItemCtrl item = new GameObject(l.ToString()).AddComponent<LanguageItemCtrl>();
                item.transform.parent = language.transform;
                item.language = l;
                Wire(item);
                item.toggle.group = languages;
            }
            NetWorkOnUICtrl netOn = (NetWorkOnUICtrl)components["NetWorkOnUICtrl"];
            GameObject loading = new GameObject("loading");
            loading.transform.parent = netOn.transform;
            netOn.loadingImg.transform.parent = loading.transform;
            GameUI gameUI = (GameUI)components["GameUI"];
            // The speed image and the danger line start hidden at alpha 0, and Program.Show reads
            // the danger line's alpha.
            gameUI.speedImg.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            gameUI.deadLine.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            gameUI.reloadImg.enabled = false;
            BallSkinUI skins = (BallSkinUI)components["BallSkinUI"];
            skins.gridLayoutPanel.transform.localPosition = new Vector3(2780f, 0);
            // Every screen except BeginUI is hidden and refuses input, so at the start only the
            // home screen takes clicks.
            foreach (Component screen in screens)
            {
                if (screen is BeginUI) continue;
                CanvasGroup cg = screen.GetComponent<CanvasGroup>();
                cg.alpha = 0;
                cg.interactable = false;
                cg.blocksRaycasts = false;
            }
            root.SetActive(true);
        }

        private static Component Add(Type type, Transform parent)
        {
            GameObject go = new GameObject(type.Name);
            go.transform.parent = parent;
            // A later Add of a type with the same Name replaces the entry, although both objects
            // stay in the scene.
            Component c = go.AddComponent(type);
            components[type.Name] = c;
            return c;
        }

        private static GameObject Prefab(string name, GameObject parent, params Type[] types)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        private static GameObject Block(string name, GameObject parent)
        {
            // The method named Block hides the type inside Scene, so global:: is needed to reach
            // the component type.
            GameObject go = Prefab(name, parent, typeof(Collider2D), typeof(global::Block));
            Child<SpriteRenderer>(go, "SR");
            go.GetComponent<global::Block>().times = Child<Text>(go, "times");
            return go;
        }

        private static GameObject Effect(string name, GameObject parent)
        {
            GameObject go = Prefab(name, parent, typeof(DestoryAuto));
            Child<ParticleSystem>(go, "particles");
            return go;
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            return (T)Child(typeof(T), parent, name);
        }

        private static Component Child(Type type, GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            // A Transform is not added as a component, because every GameObject already has one.
            // The new object's transform is returned instead.
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            // A Button gets an Image, and a TextCtrl gets a Text, before the part itself is added.
            // A TextCtrl is then pointed at its Text and wired.
            if (type == typeof(Button)) go.AddComponent<Image>();
            if (type == typeof(TextCtrl)) go.AddComponent<Text>();
            Component part = go.AddComponent(type);
            if (part is TextCtrl label)
            {
                label.text = go.GetComponent<Text>();
                Wire(label);
            }
            return part;
        }

        /// <summary>A label whose text the code sets itself, tinted by the theme.</summary>
        private static void Label(Text text)
        {
            TextCtrl label = text.gameObject.AddComponent<TextCtrl>();
            label.text = text;
            label.isAddBall = true;
            Wire(label);
        }

        /// <summary>Fills each unset public field: placeholders for art, child objects for UI parts.</summary>
        private static void Wire(Component c)
        {
            // DeclaredOnly means inherited public fields are not filled.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type t = f.FieldType;
                object value = f.GetValue(c);
                // A list is filled only when it is empty, with 21 entries, skin0 to skin20.
                if (t == typeof(List<Sprite>) && ((List<Sprite>)value).Count == 0)
                    for (int i = 0; i < 21; i++) ((List<Sprite>)value).Add(new Sprite { name = "skin" + i });
                else if (t == typeof(List<Image>) && ((List<Image>)value).Count == 0)
                    for (int i = 0; i < 21; i++) ((List<Image>)value).Add(Skin(c, i));
                else if (t == typeof(Color)) f.SetValue(c, Color.white);
                else if (value != null) continue;
                else if (t == typeof(Sprite)) f.SetValue(c, new Sprite { name = f.Name });
                else if (t == typeof(Sprite[])) f.SetValue(c, new[] { new Sprite { name = f.Name + "0" }, new Sprite { name = f.Name + "1" } });
                else if (t == typeof(AudioClip[])) f.SetValue(c, Array.ConvertAll(sounds, s => new AudioClip { name = s }));
                else if (t == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve(new[] { 0f, 0.5f, 1f }, new[] { 0.5f, 0.6f, 0.5f }));
                else if (t == typeof(GameObject)) f.SetValue(c, Child<Transform>(c.gameObject, f.Name).gameObject);
                else if (t == typeof(CanvasGroup))
                {
                    f.SetValue(c, c.gameObject.AddComponent<CanvasGroup>());
                    c.gameObject.tag = "MainUI";
                    screens.Add(c);
                }
                else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, Child(t, c.gameObject, f.Name));
            }
        }

        private static Image Skin(Component owner, int index)
        {
            Image image = Child<Image>(owner.gameObject, "skin" + index);
            // Every skin except the first gets a Lock child. For example, skin3 has one and skin0
            // does not.
            if (index > 0) Child<Transform>(image.gameObject, "Lock");
            return image;
        }
    }
}
