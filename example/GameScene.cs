/*
 * Builds the scene that the main script drives. In order, it creates the LCD text meshes, the
 * tagged machine boxes and trigger zones, the in-scene buttons, two baskets, particles, sounds,
 * ball prefabs, the UI, the bonus bar, and finally the camera carrying main. Most objects are
 * handed to main through its fields, while others carry their own collider scripts and tags. The
 * last step joins the UI's pause and resume events to main, which requires both objects to exist.
 * Box and BallRadius are internal, and GameControllerScene reuses them along with BallSizes.
 */
using BasketBall;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.UI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Build index 2, "Game_2": the arcade machine that `main` drives. The camera looks along +z from
    /// (0, 9, 65); the balls spawn in rows at z 175 in front of the basket (z 260), so nothing stands
    /// between the camera and them and a mouse or touch raycast finds them.
    /// </summary>
    public static class GameScene
    {
        /// <summary>Every ball is about this many world units across its radius, whatever its model scale.</summary>
        internal const float BallRadius = 5f;

        /// <summary>
        /// The names line up with BallSizes by index, so both arrays must keep the same length of
        /// eleven. Each name is also the ball's material name.
        /// </summary>
        static readonly string[] BallNames =
        {
            "Ball_Normal", "Ball_Fiba", "Ball_Wnba", "Ball_Soccer", "Ball_Mars", "Ball_Earth",
            "Ball_Street", "Ball_Gold", "Ball_Maiden", "Ball_Baseball", "Ball_Tennis"
        };

        /// <summary>The model scale of each ball (index 8, the maiden ball, also gets main's extra x scale).</summary>
        internal static readonly float[] BallSizes = { 35f, 5.5f, 5.5f, 10f, 5f, 5.5f, 5.5f, 5.5f, 4f, 2.5f, 2f };

        public static void Build()
        {
            GameObject scene = SceneKit.Make("Scene");
            // The inactive holder created by the third argument false keeps prefab templates out
            // of play.
            GameObject prefabs = SceneKit.Make("Prefabs", null, false);

            // LCDs on top of the machine, made before the UI so GameObject.Find meets them first.
            GameObject lcd = SceneKit.Make("LCD", new Vector3(0, 45, 280), scene.transform);
            Lcd("score", lcd.transform, new Vector3(-20, 0, 0), "0");
            Lcd("highscore", lcd.transform, new Vector3(20, 0, 0), "0");
            Lcd("timeText", lcd.transform, new Vector3(0, 0, 0), "0:00");
            // Only levelText and timePlus get an Animation along with their runners; the other LCD
            // lines are plain text.
            TextMesh levelText = Lcd("levelText", lcd.transform, new Vector3(0, -8, 0), "");
            SceneKit.Add<Animation>(levelText.gameObject);
            SceneKit.Add<HighScoreRunner>(levelText.gameObject);
            TextMesh timePlus = Lcd("timePlus", lcd.transform, new Vector3(0, 8, 0), "");
            SceneKit.Add<Animation>(timePlus.gameObject);
            SceneKit.Add<TimePlusRunner>(timePlus.gameObject);
            Lcd("totalPoints", lcd.transform, new Vector3(0, -16, 0), "");
            GameObject friends = SceneKit.Make("friendsRenderer", new Vector3(0, 30, 280), scene.transform);
            SceneKit.Add<MeshRenderer>(friends, r => r.material = SceneKit.MaterialNamed("friends"));

            // The machine: table, handler, ground, side walls and the back.
            GameObject machine = SceneKit.Make("Machine", scene.transform);
            // The table is 80 units wide, spanning x -40 to 40. The walls at x ±42 are 4 units
            // thick, so their inner faces at ±40 meet its edges exactly.
            GameObject table = Box("TaroMain", machine.transform, new Vector3(0, -21, 200), new Vector3(80, 4, 200), false, "MainTable");
            SceneKit.Add<MeshRenderer>(table, r => r.material = SceneKit.MaterialNamed("machine_0"));
            SceneKit.Add<BallScoreColliderScript>(table);
            GameObject handler = Box("Handler", machine.transform, new Vector3(0, -14, 150), new Vector3(70, 2, 2), false, "Handler");
            // The handler is tilted -28.09° about x and turned 270° about y.
            handler.transform.localEulerAngles = new Vector3(-28.09093f, 270, 0);
            SceneKit.Add<MeshRenderer>(handler, r => r.material = SceneKit.MaterialNamed("handler_0"));
            SceneKit.Add<BallScoreColliderScript>(handler);
            // backOfHandler and Ground have a tag and a renderer but no collider. Contacts under
            // the table are caught by the nullz trigger, which sits at Ground's position.
            GameObject handlerBack = SceneKit.Make("backOfHandler", new Vector3(0, -16, 152), machine.transform);
            handlerBack.tag = "backOfHandler";
            SceneKit.Add<MeshRenderer>(handlerBack, r => r.material = SceneKit.MaterialNamed("handler_0"));
            GameObject ground = SceneKit.Make("Ground", new Vector3(0, -45, 200), machine.transform);
            ground.tag = "mainGround";
            SceneKit.Add<MeshRenderer>(ground, r => r.material = SceneKit.MaterialNamed("handler_0"));
            Box("left", machine.transform, new Vector3(-42, 0, 200), new Vector3(4, 60, 200), false, "leftCollider");
            Box("right", machine.transform, new Vector3(42, 0, 200), new Vector3(4, 60, 200), false, "rightCollider");
            // The back wall is solid at z 300, the far end of the 200-unit table centred at z 200.
            // It carries its own sound and collider script.
            GameObject behind = Box("MachineBehind", machine.transform, new Vector3(0, 20, 300), new Vector3(80, 80, 4), false, "backCollider2");
            SceneKit.Add<AudioSource>(behind, a => a.clip = SceneKit.Clip("machine_behind"));
            SceneKit.Add<MachineBehindColliderScript>(behind);

            // The trigger zones: balls come back through nullCollider, fall to nullz, and cannot be
            // picked while in the air beyond the handler.
            GameObject nullCollider = Box("nullCollider", machine.transform, new Vector3(0, -25, 230), new Vector3(80, 10, 60), true, "backCollider1");
            SceneKit.Add<BallScoreColliderScript>(nullCollider);
            GameObject nullz = Box("nullz", machine.transform, new Vector3(0, -42, 200), new Vector3(200, 4, 300), true);
            SceneKit.Add<BallScoreColliderScript>(nullz);
            // The zone spans z 214.5 to 299.5 and y -10 to 40, covering the space above the table
            // from beyond the handler up to the back wall.
            GameObject denied = Box("ballpickdenied_collider", machine.transform, new Vector3(0, 15, 257), new Vector3(80, 50, 85), true);
            SceneKit.Add<BallScoreColliderScript>(denied);

            // The in-scene buttons along the top edge of the view: a release over one of them goes to
            // main.PauseMenu with its name.
            GameObject buttons = SceneKit.Make("InSceneButtons", new Vector3(0, 30, 95), scene.transform);
            // These boxes are solid and 4 units wide, spaced 8 units apart along x.
            Box("resume", buttons.transform, new Vector3(-8, 0, 0), new Vector3(4, 2, 1), false);
            Box("restart", buttons.transform, new Vector3(0, 0, 0), new Vector3(4, 2, 1), false);
            Box("exit", buttons.transform, new Vector3(8, 0, 0), new Vector3(4, 2, 1), false);

            GameObject basket = Basket("Basket", scene.transform, 1f);
            GameObject bigBasket = Basket("BigBasket", scene.transform, 1.5f);
            bigBasket.SetActive(false);

            // The emitter sits at the basket's position (0, 20, 260) and is handed to main. The
            // second particle system, Fireworks, is not referenced again in this method.
            GameObject emitter = SceneKit.Make("FireworksEmitter", new Vector3(0, 20, 260), scene.transform);
            ParticleSystem fireworksEmitter = SceneKit.Add<ParticleSystem>(emitter);
            SceneKit.Add<ParticleSystem>(SceneKit.Make("Fireworks", new Vector3(0, 40, 270), scene.transform));

            SceneKit.Add<AudioSource>(SceneKit.Make("PlayGameSound"), a => a.clip = SceneKit.Clip("play_game"));
            // The Music source becomes main.audioz. PlayGameSound above is given its clip but is
            // not handed to anything here.
            AudioSource music = SceneKit.Add<AudioSource>(SceneKit.Make("Music"));

            // The sound controllers the scripts reach as singletons; the menu's, when it was loaded
            // first, are kept and these remove themselves.
            SceneKit.MakeAudioController();
            GameObject audioOld = SceneKit.Make("AudioControllerOld");
            SceneKit.Add<AudioSource>(audioOld);
            SceneKit.Add<AudioControllerOld>(audioOld, a =>
            {
                a.soundClick = SceneKit.Clip("click");
                a.soundCash = SceneKit.Clip("cash");
            });

            // Prefabs: active roots under the inactive holder, so clones come out active.
            var balls = new GameObject[BallNames.Length];
            for (int i = 0; i < balls.Length; i++)
            {
                // Only index 8 is true, so only that ball gets a capsule collider instead of a
                // sphere.
                balls[i] = BallPrefab(BallNames[i], BallSizes[i], i == 8, prefabs.transform);
            }
            GameObject counter = SceneKit.Make("Counter", prefabs.transform);
            SceneKit.Add<MeshRenderer>(counter, r => r.material = SceneKit.MaterialNamed("counter"));

            // The same builder MenuScene uses, called here with true. main and the bonus bar both
            // receive the resulting controller.
            UIController ui = UiBuilder.Build(true);

            // The bonus bar is created inactive and handed to main through BonusBar.
            GameObject bonusBar = SceneKit.Make("BonusBar", null, false);
            SceneKit.Add<AudioSource>(bonusBar);
            BonusBarGUI bonus = SceneKit.Add<BonusBarGUI>(bonusBar, b =>
            {
                b.UIController = ui;
                b.m_bonusTexture = new Texture2D(640, 180) { name = "bonus_bar" };
                b.m_objsSound = SceneKit.Clip("bonus");
                b.m_textStyle = new GUIStyle();
            });
            // DifferentResolutionY receives the BonusBarGUI through its field bgui, set by name.
            SceneKit.Add<DifferentResolutionY>(bonusBar, d => SceneKit.SetField(d, "bgui", bonus));

            GameObject cameraObject = SceneKit.MakeCamera(new Vector3(-0.06f, 9, 65.20628f));
            cameraObject.GetComponent<Camera>().fieldOfView = 68;
            SceneKit.Add<AudioSource>(cameraObject);
            SceneKit.Add<cameraFixer>(cameraObject);
            main game = SceneKit.Add<main>(cameraObject, m =>
            {
                m.UIController = ui;
                m.platform = "desktop";
                // Cloned so main can change its array without altering the shared BallSizes.
                m.ballSizesArray = (float[])BallSizes.Clone();
                m.ballCount = 5;
                m.basket = basket;
                m.bigBasket = bigBasket;
                // levelCompleteCounts, passScore and timer each have four entries and line up by
                // index; index 0 pairs 10 with 40f, and index 3 pairs 25 with 25f.
                m.levelCompleteCounts = new[] { 10, 15, 20, 25 };
                m.ballsArray = balls;
                m.handler = handler;
                m.sprite = counter;
                // The first four textures have the same names as GameControllerScene's
                // NumberPrefabs; the last two are larger, with their own names.
                m.sprites = new[]
                {
                    new Texture2D(256, 256) { name = "count_3" }, new Texture2D(256, 256) { name = "count_2" },
                    new Texture2D(256, 256) { name = "count_1" }, new Texture2D(256, 256) { name = "count_go" },
                    new Texture2D(600, 300) { name = "tip_indicator" }, new Texture2D(200, 200) { name = "tip_arrow" }
                };
                m.audioz = music;
                m.sounds = Sounds();
                m.passScore = new[] { 10, 15, 20, 25 };
                m.timer = new[] { 40f, 35f, 30f, 25f };
                m.friendsRendererObject = friends;
                m.basketBallMachineSkins = SceneKit.Materials("machine_", 4);
                m.basketBallHandlerSkins = SceneKit.Materials("handler_", 4);
                m.fireworksEmitter = fireworksEmitter;
                m.gameOveriPhone5Material = SceneKit.Texture("gameover_iphone5");
                m.BonusBar = bonusBar;
            });

            // This must come after main is added, because the listeners are methods on that
            // instance.
            ui.OnPauseGameCalled.AddListener(game.PauseGame);
            ui.OnResumeGameCalled.AddListener(game.ResumeGame);
        }

        /// <summary>An LCD line: 3D text with the renderer that shows or hides it.</summary>
        static TextMesh Lcd(string name, Transform parent, Vector3 position, string text)
        {
            // A text mesh's position is set after creation; the parent passed to MakeTextMesh
            // supplies the frame it is measured in.
            TextMesh mesh = SceneKit.MakeTextMesh(name, parent, text);
            mesh.transform.localPosition = position;
            SceneKit.Add<MeshRenderer>(mesh.gameObject, r => r.material = SceneKit.MaterialNamed("lcd"));
            return mesh;
        }

        /// <summary>An object with a box collider, tagged if a tag is given.</summary>
        internal static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, bool trigger, string tag = null)
        {
            GameObject g = SceneKit.Make(name, position, parent);
            // With the default null the tag is left as Unity's default, so several boxes (the
            // pause buttons, nullz, the denied zone) stay untagged.
            if (tag != null) g.tag = tag;
            SceneKit.Add<BoxCollider>(g, c =>
            {
                c.size = size;
                c.isTrigger = trigger;
            });
            return g;
        }

        /// <summary>A basket: backboard, rim, the "drop" trigger under the rim and the net.</summary>
        static GameObject Basket(string name, Transform parent, float scale)
        {
            // The scale changes only the widths: the rim is 12 and the drop is 8 for the normal
            // basket, and 18 and 12 for the big one. The net and board offsets stay the same.
            GameObject basket = SceneKit.Make(name, new Vector3(0, 20, 260), parent);
            SceneKit.Add<BasketController>(basket);
            GameObject board = SceneKit.Make("Board", new Vector3(0, 10, 12), basket.transform);
            SceneKit.Add<MeshRenderer>(board, r => r.material = SceneKit.MaterialNamed("board"));
            GameObject rim = Box("Rim", basket.transform, Vector3.zero, new Vector3(12 * scale, 1, 12 * scale), false);
            SceneKit.Add<MeshRenderer>(rim, r => r.material = SceneKit.MaterialNamed("rim"));
            SceneKit.Add<AudioSource>(rim, a => a.clip = SceneKit.Clip("rim"));
            SceneKit.Add<BasketColliderScript>(rim);
            // The drop trigger hangs 4 units below the rim and is narrower than it.
            GameObject drop = Box("drop", basket.transform, new Vector3(0, -4, 0), new Vector3(8 * scale, 2, 8 * scale), true);
            SceneKit.Add<AudioSource>(drop, a => a.clip = SceneKit.Clip("drop"));
            SceneKit.Add<BallScoreColliderScript>(drop);
            GameObject net = SceneKit.Make("Net", new Vector3(0, -5, 0), basket.transform);
            SceneKit.Add<Cloth>(net);
            SceneKit.Add<ClothController>(net);
            return basket;
        }

        /// <summary>A ball prefab: main names and tags the clones "ball" and detaches their shadow.</summary>
        static GameObject BallPrefab(string name, float size, bool capsule, Transform holder)
        {
            GameObject ball = SceneKit.Make(name, holder);
            ball.tag = "ball";
            SceneKit.Add<MeshRenderer>(ball, r => r.material = SceneKit.MaterialNamed(name));
            SceneKit.Add<Ball>(ball, b => b.CanPickUp = true);
            SceneKit.Add<BallScoreColliderScript>(ball);
            SceneKit.Add<BallToBallColliderScript>(ball);
            SceneKit.Add<Rigidbody>(ball);
            // The capsule adds 2 to the divisor, so for index 8 (size 4) the radius is 5 / 6 ≈
            // 0.83, where a sphere would get 5 / 4 = 1.25.
            if (capsule) SceneKit.Add<CapsuleCollider>(ball, c => c.radius = BallRadius / (size + 2f));
            else SceneKit.Add<SphereCollider>(ball, c => c.radius = BallRadius / size);
            SceneKit.Add<AudioSource>(ball, a => a.clip = SceneKit.Clip("ball_click"));
            GameObject shadow = SceneKit.Make("Shadow", ball.transform);
            SceneKit.Add<MeshRenderer>(shadow, r => r.material = SceneKit.MaterialNamed("shadow"));
            return ball;
        }

        /// <summary>main.sounds: PlaySound reads 0 (music), 4, 5, 12, 14, 20, 21, 23, 25, 26 and 27.</summary>
        static AudioClip[] Sounds()
        {
            // Every slot is first filled with a clip named after its index, so no entry is left
            // null. The listed indexes are then replaced by named clips.
            var sounds = new AudioClip[28];
            for (int i = 0; i < sounds.Length; i++) sounds[i] = SceneKit.Clip("sound_" + i);
            sounds[0] = SceneKit.Clip("music_game");
            sounds[4] = SceneKit.Clip("ball");
            sounds[5] = SceneKit.Clip("drop");
            sounds[12] = SceneKit.Clip("shoot");
            sounds[14] = SceneKit.Clip("basket");
            sounds[20] = SceneKit.Clip("behind");
            sounds[21] = SceneKit.Clip("ground");
            sounds[23] = SceneKit.Clip("menu");
            sounds[25] = SceneKit.Clip("highscore");
            sounds[26] = SceneKit.Clip("horn");
            sounds[27] = SceneKit.Clip("explode");
            return sounds;
        }
    }
}
