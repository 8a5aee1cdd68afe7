// Stands in for the scene and the prefabs Unity would load: Prefabs() builds every prefab and
// placeholder asset the game loads from Resources (blank art, plain sizes), and Scene() builds the
// scene's objects with their fields wired, under one inactive root that is then activated, so that
// Awake runs in hierarchy order (Settings, ApplicationManager, MarkerManager, ...). Prefabs() comes
// first; its table is registered with Resources before Scene() runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Esoteric.Spine.Unity;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Application.Screens;
using Telretor.Entities;
using Telretor.Platform;
using UnityEngine;
using Image = UnityEngine.UI.Image;
using Object = UnityEngine.Object;
using UIText = UnityEngine.UI.Text;

namespace Telretor.Application
{
    /// <summary>
    /// Prefabs fills the static cube, material, sprite and skeleton that Make gives to new
    /// components, and builds the table Scene's Resources.Load calls read from. Calling Scene or
    /// any Make before Prefabs therefore finds those fields null.
    /// </summary>
    public static class Start
    {
        /// <summary>
        /// Placeholder skeleton data of every spine: the animations that last other than one
        /// second, and the events the sounds follow ("Star" on the stars, "Zipper" on the gift).
        /// </summary>
        const string SkeletonJson = "{\"animations\":{\"Show\":{\"duration\":2},\"show\":{\"duration\":0.5,\"events\":[{\"name\":\"Star\",\"time\":0.3}]},\"gift\":{\"duration\":1,\"events\":[{\"name\":\"Zipper\",\"time\":0.5}]}}}";
        /// <summary>
        /// With LevelCount 10, Prefabs registers skeleton data and a miniature for levels 1 through
        /// 10. With MarkerTextures 12, it registers Markers/marker.0 through Markers/marker.11.
        /// </summary>
        const int LevelCount = 10, MarkerTextures = 12;   // as many as structure.levels and structure.store name
        // The fields Finish and GameOver share.
        const string Results = "socialShareButton socialVideoButton socialRateButton socialButton1Facebook socialButton2Tweeter socialButton3Instagram levelsText CoinText test";

        /// <summary>
        /// Shorthand for component types passed to Make. MF with MR gives an object the shared cube
        /// and material, and Box adds the BoxCollider that Collide reads.
        /// </summary>
        static readonly Type MF = typeof(MeshFilter), MR = typeof(MeshRenderer), Box = typeof(BoxCollider);
        /// <summary>
        /// Shared by every object Make builds; each stays null until Prefabs assigns it.
        /// </summary>
        static Mesh cube;
        static Material material;
        static Sprite sprite;
        static SkeletonDataAsset skeleton;

        // Prefabs -------------------------------------------------------------

        /// <summary>
        /// Resource path -> prefab or placeholder, for the host to register with Resources.
        /// </summary>
        public static IDictionary<string, Object> Prefabs()
        {
            var table = new Dictionary<string, Object>();
            // Each index i from 0 to 7 picks a corner from its three bits, so the cube spans -0.5
            // to 0.5 on every axis. For example, i = 5 (binary 101) gives (0.5, -0.5, 0.5). A
            // transform's scale is therefore the object's size in units.
            cube = new Mesh { name = "cube", vertices = Enumerable.Range(0, 8).Select(i => new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, (i >> 2) - 0.5f)).ToArray() };
            material = new Material(Shader.Find("Standard"));
            // One 2 by 2 texture with a centred pivot. It goes to every Image and SpriteRenderer
            // and serves as every level's miniature.
            sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            skeleton = Skeleton(new TextAsset(SkeletonJson));
            // Prefabs sit under an inactive object, so they never wake.
            Transform holder = new GameObject("Prefabs").transform;
            holder.gameObject.SetActive(false);

            // One prefab per pooled Node type, under "Prefabs/<type>".
            Component Pooled(params Type[] types)
            {
                // The first type names the object and the key, and it is the component returned.
                // Type.Name drops the namespace, so Audio.Node registers as Prefabs/Node and Coin
                // as Prefabs/Coin. A repeated name replaces the earlier entry.
                Component node = Make(types[0].Name, holder, types).GetComponent(types[0]);
                table["Prefabs/" + types[0].Name] = node.gameObject;
                return node;
            }
            Audio.Node audio = (Audio.Node)Pooled(typeof(Audio.Node), typeof(AudioSource));
            audio.source = audio.GetComponent<AudioSource>();
            // The pooled source stays silent on activation; Audio.Node.Play sets clip, pitch and
            // volume before playing.
            audio.source.playOnAwake = false;
            Pooled(typeof(BGBall), typeof(SpriteRenderer));
            Line line = (Line)Pooled(typeof(Line), typeof(LineRenderer));
            line.lineRenderer = line.GetComponent<LineRenderer>();
            // Positions given to the renderer are read in world space, not relative to the pooled
            // object.
            line.lineRenderer.useWorldSpace = true;
            line.lineRenderer.widthMultiplier = 0.8f;
            // Because the cube is one unit on each side, these scales are sizes. For example, the
            // ground is 12 wide, 0.1 high and 10 deep.
            Pooled(typeof(FinishLine), MF, MR).transform.localScale = new Vector3(12, 0.05f, 1);
            Pooled(typeof(Point), MF, MR).transform.localScale = Vector3.one * 0.2f;
            Pooled(typeof(Ground), MF, MR, Box).transform.localScale = new Vector3(12, 0.1f, 10);
            Pooled(typeof(Floor), MF, MR).transform.localScale = new Vector3(60, 0.2f, 100);
            Pooled(typeof(Wall), MF, MR).transform.localScale = new Vector3(30, 30, 1);
            Mesh[] meshes = { cube };
            foreach (Type type in new[] { typeof(Chair), typeof(Lamp), typeof(Shelf_1), typeof(Shelf_2), typeof(Shelf_3), typeof(Shelf_4), typeof(Shelf_5) })
            {
                Component piece = Pooled(type, MF, MR);
                piece.gameObject.tag = "SIDE_OBSTACLE";
                piece.transform.localScale = new Vector3(8, 10, 8);
                // GetField finds only a public field by that name. A type without one gets null,
                // and the null-conditional skips the assignment; colors below works the same way.
                type.GetField("meshes")?.SetValue(piece, meshes);
            }

            // Pickups are triggers on their layer; obstacles are solid on the Obstacle layer.
            Collide(Pooled(typeof(Coin), MF, MR, Box), "Coin", true);
            Drop drop = (Drop)Pooled(typeof(Drop), Box);
            Collide(drop, "Drop", true);
            // The drop carries only the collider. Its shell and ink sit two levels down, under
            // this extra child.
            drop.child = Make<Node>("child", drop.transform);
            Make("shell", drop.child.transform, MF, MR);
            drop.inkNode = Make<Node>("ink", drop.child.transform, typeof(Vertex), MF, MR);
            // Three opaque colours, given to each obstacle type that has a colors field.
            Color32[] colors = { new Color32(229, 57, 53, 255), new Color32(67, 160, 71, 255), new Color32(30, 136, 229, 255) };
            foreach (Type type in new[] { typeof(Cup), typeof(LegoBig), typeof(LegoSmall), typeof(Dice) })
            {
                Component obstacle = Pooled(type, MF, MR, Box, typeof(Vertex));
                Collide(obstacle, "Obstacle", false);
                type.GetField("meshes")?.SetValue(obstacle, meshes);
                type.GetField("colors")?.SetValue(obstacle, colors);
            }

            Level level = (Level)Pooled(typeof(Level));
            // Fill must create locked here, because the next line hangs lockedImage under its
            // transform.
            Fill(level, "levelNumber image locked unLocked currentImage");
            level.lokedImg = Make<Node>("lockedImage", level.locked.transform, typeof(Image));
            level.stars = Enumerable.Range(0, 3).Select(i => Hidden(Make<Node>("star" + i, level.transform, typeof(Image)))).ToList();
            level.active = Color.white;
            level.inactive = Color.gray;
            // Built outside Pooled because NewStoreItem supplies its children, but keyed in the
            // same Prefabs/<type> form.
            table["Prefabs/StoreItem"] = NewStoreItem("StoreItem", holder).gameObject;

            // The pen, its joints anchor (the prefab keeps this child order) and its trail.
            Marker marker = Make<Marker>("Marker", holder, typeof(Rigidbody), typeof(ConfigurableJoint), typeof(SpringJoint), Box);
            marker.GetComponent<Rigidbody>().useGravity = false;
            // A center of (0, 1, 0) with height 2 makes the box run from y = 0 to y = 2, so its
            // bottom sits at the marker's origin.
            marker.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
            marker.GetComponent<BoxCollider>().size = new Vector3(0.5f, 2, 0.5f);
            marker.bodyRenderer = Make<Node>("body", marker.transform, MF, MR);
            marker.fillRenderer = Make<Node>("fill", marker.transform, typeof(Vertex), MF, MR);
            marker.drawElementRenderer = Make<Node>("drawElement", marker.transform, typeof(Vertex), MF, MR);
            marker.capRenderer = Make<Node>("cap", marker.transform, typeof(Vertex), MF, MR);
            table["Marker/Marker"] = marker.gameObject;
            Node joints = Make<Node>("JointsAnchors", holder);
            Rigidbody anchor = Make<Rigidbody>("anchor", joints.transform);
            Rigidbody spring = Make<Rigidbody>("spring", anchor.transform);
            // Both bodies are kinematic and ignore gravity, so physics never moves them. Because
            // spring is a child of anchor, moving anchor carries spring along.
            anchor.isKinematic = spring.isKinematic = true;
            anchor.useGravity = spring.useGravity = false;
            table["Marker/JointsAnchors"] = joints.gameObject;
            // The untyped Make returns the GameObject itself, which is stored as the prefab.
            table["Marker/Trail"] = Make("Trail", holder, typeof(TrailRenderer));

            // The hats structure.store names, and the two textures StoreItem puts on theirs.
            foreach (string hat in new[] { "facebook", "twitter", "instagramm", "youtube" })
            {
                // The key is the object's name under Hats/, for example
                // Hats/character-decoration-twitter.
                table["Hats/character-decoration-" + hat] = Make("character-decoration-" + hat, holder, typeof(Node), MF, MR);
            }
            table["Hats/character-decoration-instagramm-texture"] = new Texture2D(2, 2);
            table["Hats/character-decoration-youtube-texture"] = new Texture2D(2, 2);
            for (int i = 0; i < MarkerTextures; i++)
            {
                table["Markers/marker." + i] = new Texture2D(2, 2);
            }

            // The finished picture of each level: the spine prefab, its skeleton data and miniature.
            table["Finish/Spine"] = Make("Spine", holder, typeof(Node), typeof(SkeletonAnimation), MR);
            for (int i = 1; i <= LevelCount; i++)
            {
                // Each level gets its own TextAsset and SkeletonDataAsset from the same JSON. For
                // i = 3 the keys are Finish/Levels.3/Levels.3 and
                // Finish/Levels.3/Levels_SkeletonData, and Levels-miniatures/Level.3 holds the
                // shared sprite.
                TextAsset json = new TextAsset(SkeletonJson);
                table[$"Finish/Levels.{i}/Levels.{i}"] = json;
                table[$"Finish/Levels.{i}/Levels_SkeletonData"] = Skeleton(json);
                table[$"Levels-miniatures/Level.{i}"] = sprite;
            }

            return table;
        }

        // Scene ---------------------------------------------------------------

        /// <summary>
        /// Builds the scene under one inactive root, then activates it.
        /// </summary>
        public static void Scene()
        {
            Transform root = new GameObject("Scene").transform;
            root.gameObject.SetActive(false);

            // Promotion, video and square ads stay NONE.
            Settings settings = Make<Settings>("Settings", root);
            settings.publisher = Settings.Publisher.TELRETOR;
            settings.vendor = Settings.Vendor.HEYZAP;
            settings.disableMultitouch = true;
            settings.ad.interstitial = new Ad.InterstitialSettings { display = Ad.InterstitialDisplaySettings.STATIC, fetch = Ad.FetchSettings.FETCH_STATIC, frequency = 3 };
            settings.ad.incentivized = new Ad.IncentivizedSettings { display = Ad.DisplaySettings.DISPLAY, fetch = Ad.FetchSettings.FETCH_STATIC };
            settings.ad.banner.display = Ad.BannerDisplaySettings.STATIC;
            settings.services.leaderboards.android = new List<string> { "leaderboard.levels" };
            settings.firebase.defaultValues = new List<Platform.Firebase.ParametersValue>();

            ApplicationManager application = Make<ApplicationManager>("ApplicationManager", root);
            // The settings objects are created in memory with CreateInstance, not loaded from an
            // asset, and then filled field by field.
            ApplicationSettings values = application.applicationSettings = ScriptableObject.CreateInstance<ApplicationSettings>();
            values.markerStartSpeed = 10;
            values.markerFinishSpeed = 14;
            values.markerInkTimeInUnits = 60;
            values.allowedAmplitudes = new[] { 2f, 4f, 6f };
            values.pointsFrequency = 20;
            SoundSettings sound = application.soundSettings = ScriptableObject.CreateInstance<SoundSettings>();
            AudioClip clip = AudioClip.Create("placeholder", 44100, 1, 44100, false);
            // Every public SoundSettings field of type Audio.Reference gets its own Reference
            // sharing one clip. That clip is 44100 samples at 44100 Hz in one channel, so it lasts
            // one second. At the default pitch of 1, Audio.Node.Play therefore waits one second
            // before returning the node.
            foreach (FieldInfo field in typeof(SoundSettings).GetFields().Where(f => f.FieldType == typeof(Audio.Reference)))
            {
                field.SetValue(sound, new Audio.Reference { clip = clip });
            }
            // Half-second fades: the in curve rises linearly from 0 to 1, and the out curve falls
            // from 1 to 0.
            sound.fadeInTime = sound.fadeOutTime = 0.5f;
            sound.fadeInCurve = AnimationCurve.Linear(0, 0, 1, 1);
            sound.fadeOutCurve = AnimationCurve.Linear(0, 1, 1, 0);

            MarkerManager markers = Make<MarkerManager>("MarkerManager", root);
            // Resources.Load returns null for a path nothing is registered under, so these keys
            // must match the ones Prefabs used.
            markers.markerPrefab = Resources.Load<GameObject>("Marker/Marker");
            markers.jointsAnchorsPrefab = Resources.Load<GameObject>("Marker/JointsAnchors");
            markers.trailPrefab = Resources.Load<GameObject>("Marker/Trail");
            Control control = Make<Control>("Control", root);
            control.markerManager = markers;
            // A single 540 by 960 texture with a 24-bit depth buffer, shared by MainCamera and
            // ShareCamera.
            RenderTexture picture = new RenderTexture(540, 960, 24);
            MainCamera main = Make<MainCamera>("MainCamera", root, typeof(Camera));
            main.markerManager = markers;
            main.control = control;
            main.shareRenderTexture = picture;
            Hidden(Make<ShareCamera>("ShareCamera", root, typeof(Camera))).shareRenderTexture = picture;

            GlobalElements global = Make<GlobalElements>("GlobalElements", root);
            Fill(global, "light starsContainer");
            // GetComponent finds a Node here because the Spine prefab was built with one. The
            // stars go under starsContainer, so Fill must create it first.
            global.SpinePrefab = Resources.Load<GameObject>("Finish/Spine").GetComponent<Node>();
            global.stars = Enumerable.Range(0, 3).Select(i => Make<SkeletonAnimation>("star" + i, global.starsContainer.transform, typeof(Node))).ToList();
            Hidden(global.light.GetComponent<Node>(), global.starsContainer);

            // Screens, hidden until shown.
            Loading loading = NewScreen<Loading>(root);
            Fill(loading, "background decoration");
            Menu menu = NewScreen<Menu>(root);
            Fill(menu, "levelsText GiftTime CoinText gift");
            NewScreen<Tutorial>(root);
            Game game = NewScreen<Game>(root);
            Fill(game, "CoinText");
            // Adds four bars and four stars to lists that Game must already hold.
            for (int i = 0; i < 4; i++)
            {
                game.Bars.Add(Make<Image>("bar" + i, game.transform));
                game.Stars.Add(Make<Node>("star" + i, game.transform, typeof(Image)));
            }
            NewScreen<Pause>(root);

            // Qualified, because the plain name Settings in this file means the type built at the
            // start of Scene.
            Screens.Settings options = NewScreen<Screens.Settings>(root);
            Fill(options, "returnButton telretorGames vibroT musicT soundT Line facebook twitter instagram GDPR noAdd leader restore coinsText");
            // Each toggle goes under a child that Fill has just made, so Fill must run first.
            options.vibration = NewToggle(options.vibroT.transform);
            options.music = NewToggle(options.musicT.transform);
            options.sound = NewToggle(options.soundT.transform);
            Hidden(options.GDPR, options.noAdd, options.restore);

            Store store = NewScreen<Store>(root);
            Fill(store, "bGAnimate scrollRect content playText videoCount instagramButton twitterButton facebookButton youtubeButton costButton videoButton playButton video coinsText");
            // The random item is built inside content, which Fill has just created.
            store.randomPrefab = NewStoreItem("random", store.content.transform);
            Hidden(store.videoButton);
            Fill(NewScreen<Levels>(root), "coinText content");

            Finish finish = NewScreen<Finish>(root);
            // Adds gift to the shared fields. socialImage then gathers the three social buttons
            // that Fill made.
            Fill(finish, Results + " gift");
            finish.@global = global;
            finish.socialImage = new[] { finish.socialButton1Facebook, finish.socialButton2Tweeter, finish.socialButton3Instagram };
            GameOver over = NewScreen<GameOver>(root);
            Fill(over, Results + " gift gameOverText");
            over.markerManager = markers;
            over.socialImage = new[] { over.socialButton1Facebook, over.socialButton2Tweeter, over.socialButton3Instagram };
            Complete complete = NewScreen<Complete>(root);
            Fill(complete, "bGAnimate");
            complete.@global = global;
            Revive revive = NewScreen<Revive>(root);
            Fill(revive, "timer spine video");
            // Fill runs twice here: once to create timer as a field of revive, then again to fill
            // timer's own three fields.
            Fill(revive.timer, "leftTimerLine rightTimerLine timer");
            GiftScreen gift = NewScreen<GiftScreen>(root);
            Fill(gift, "particle noThanks bG gift show idle coin text BonusButton");
            Hidden(gift.gift, gift.show, gift.idle);
            Fill(NewScreen<NewMarker>(root), "Parent");
            SpineScreen spine = NewScreen<SpineScreen>(root);
            Fill(spine, "coinText bG share");
            spine.global = global;

            // Nothing woke while the root was inactive, so every field above is set before the
            // first Awake runs.
            root.gameObject.SetActive(true);
        }

        // Shapes --------------------------------------------------------------

        /// <summary>
        /// A child of parent holding the components, placeholder art in the mesh, renderer,
        /// image and spine ones.
        /// </summary>
        static GameObject Make(string name, Transform parent, params Type[] types)
        {
            // With worldPositionStays false, the child starts at zero local position, no rotation
            // and unit scale under parent.
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // Components are added in the given order. A type can match several branches: a
            // SpriteRenderer, being a Renderer, gets both the material and the sprite, and a
            // LineRenderer or TrailRenderer gets the material.
            foreach (Type type in types)
            {
                Component component = go.AddComponent(type);
                if (component is MeshFilter filter) filter.sharedMesh = cube;
                if (component is Renderer renderer) renderer.sharedMaterial = material;
                if (component is Image image) image.sprite = sprite;
                if (component is SpriteRenderer sprites) sprites.sprite = sprite;
                if (component is SkeletonAnimation animation) animation.skeletonDataAsset = skeleton;
            }
            return go;
        }

        static T Make<T>(string name, Transform parent, params Type[] more) where T : Component
        {
            // Prepending T makes it the first component added, and that is the one returned.
            return Make(name, parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
        }

        /// <summary>
        /// Gives each named field of owner a new child of the field's type, with what that type
        /// needs beside it: text for a Text, a skeleton for a Spine, a Node for a skeleton, an
        /// image for other nodes and for plain objects.
        /// </summary>
        static void Fill(Component owner, string fields)
        {
            foreach (string name in fields.Split(' '))
            {
                // Only public fields are found. A name that matches none leaves field null, and
                // FieldType then throws.
                FieldInfo field = owner.GetType().GetField(name);
                Type type = field.FieldType;
                // Text and Spine are also Nodes, so they are tested before the Node case. A Text
                // field gets a Text plus a UI Text, a GameObject field only an Image, and a field
                // of any other type just its own component.
                Type beside = type == typeof(Text) ? typeof(UIText) : type == typeof(Spine) ? typeof(SkeletonAnimation) : type == typeof(SkeletonAnimation) ? typeof(Node)
                    : type == typeof(GameObject) || typeof(Node).IsAssignableFrom(type) ? typeof(Image) : null;
                GameObject child = Make(name, owner.transform, new[] { typeof(RectTransform), type == typeof(GameObject) ? null : type, beside }.Where(t => t != null).ToArray());
                // A GameObject field receives the child itself; any other field receives the
                // child's component of that type. The object cast lets both branches share one
                // type.
                field.SetValue(owner, type == typeof(GameObject) ? child : (object)child.GetComponent(type));
                // Gift and RewardButton children have fields of their own, which are filled by
                // recursing with the child as owner.
                if (type == typeof(Gift) || type == typeof(RewardButton))
                {
                    Fill(child.GetComponent(type), type == typeof(Gift) ? "spine image text" : "coins coinsImage image");
                }
            }
        }

        static T NewScreen<T>(Transform root) where T : Screens.Screen
        {
            // The screen is named after its type and is created with disableOnStart set.
            return Hidden(Make<T>(typeof(T).Name, root));
        }

        static T Hidden<T>(T node, params Node[] more) where T : Node
        {
            // Sets disableOnStart on the first node and on every extra one, then returns the first
            // node for chaining.
            foreach (Node each in more.Prepend(node))
            {
                each.disableOnStart = true;
            }
            return node;
        }

        static StoreItem NewStoreItem(string name, Transform parent)
        {
            // Used for both the StoreItem prefab and the store's random item, so both get the same
            // children.
            StoreItem item = Make<StoreItem>(name, parent);
            item.Body = Make<Node>("body", item.transform, MF, MR);
            item.hat = Hidden(Make<Node>("hat", item.transform, MF, MR));
            item.parts = new[] { Make("cap", item.transform, typeof(Vertex), MF, MR), Make("tip", item.transform, typeof(Vertex), MF, MR) };
            item.standart = item.vertex = material;
            return item;
        }

        static Toggle NewToggle(Transform parent)
        {
            Toggle toggle = Make<Toggle>("toggle", parent);
            // The Text child is created first; Fill then adds Background and Toogle under the
            // toggle.
            toggle.Text = Make<Text>("Text", toggle.transform, typeof(UIText));
            Fill(toggle, "Background Toogle");
            toggle.ColorGreen = new Color(0.3f, 0.8f, 0.4f);
            toggle.ColorBlue = new Color(0.2f, 0.5f, 0.9f);
            return toggle;
        }

        static void Collide(Component body, string layer, bool trigger)
        {
            // NameToLayer returns -1 for a layer name the project does not define.
            body.gameObject.layer = LayerMask.NameToLayer(layer);
            body.GetComponent<BoxCollider>().isTrigger = trigger;
        }

        static SkeletonDataAsset Skeleton(TextAsset json)
        {
            // Each call makes a new asset holding the given JSON; nothing is parsed here.
            SkeletonDataAsset data = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            data.skeletonJSON = json;
            return data;
        }
    }
}
