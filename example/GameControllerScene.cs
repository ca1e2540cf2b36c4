/*
 * Builds the same arcade table as GameScene, but here a GameController component runs the game
 * instead of main. Build first lays out the renderers, two baskets, the net and the ball prefabs,
 * then creates the controller, and only after that the ActionTrigger boxes, because each box is
 * handed the controller through Trigger. The remaining objects (gizmo lines, wallpaper, glow,
 * lamps, star pool, camera and canvas) are built after that. Ball sizes come from
 * GameScene.BallSizes, so both scenes build one prefab per entry of that table.
 */
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.Game;
using Telrolin.ArcadeMachine.Game.Colliders;
using Telrolin.Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// "GameController": the same table as Game_2, driven by Telrolin's GameController. Its
    /// ActionTrigger colliders (BackCollider, DropCollider, GroundCollider, LeftCollider,
    /// RightCollider, MachineBackCollider) report balls to it; TimeController and ScoreController
    /// show their values on the canvas.
    /// </summary>
    public static class GameControllerScene
    {
        public static void Build()
        {
            GameObject scene = SceneKit.Make("Scene");
            // The third argument false makes the holder inactive, so prefabs parented under it do
            // not run as live objects in the scene and serve only as templates.
            GameObject prefabs = SceneKit.Make("Prefabs", null, false);

            // Placed at (0, 37, 280) relative to Scene, which is the same spot GameScene reaches
            // with its LCD parent at (0, 45, 280) plus the local offset (0, -8, 0).
            GameObject levelText = SceneKit.MakeTextMesh("levelText", scene.transform, "").gameObject;
            levelText.transform.localPosition = new Vector3(0, 37, 280);
            SceneKit.Add<MeshRenderer>(levelText, r => r.material = SceneKit.MaterialNamed("lcd"));
            SceneKit.Add<Animation>(levelText);
            SceneKit.Add<HighScoreRunner>(levelText);

            GameObject machine = SceneKit.Make("Machine", scene.transform);
            // These four objects get renderers only and no colliders here; ball contacts in this
            // scene come from the ActionTrigger boxes made further down. The positions match
            // GameScene's TaroMain, Handler, backOfHandler and Ground, and the renderers are
            // handed to the controller so it can swap skins on them.
            MeshRenderer table = SceneKit.Add<MeshRenderer>(SceneKit.Make("TaroMain", new Vector3(0, -21, 200), machine.transform));
            MeshRenderer handler = SceneKit.Add<MeshRenderer>(SceneKit.Make("Handler", new Vector3(0, -14, 150), machine.transform));
            MeshRenderer handlerBack = SceneKit.Add<MeshRenderer>(SceneKit.Make("backOfHandler", new Vector3(0, -16, 152), machine.transform));
            MeshRenderer ground = SceneKit.Add<MeshRenderer>(SceneKit.Make("Ground", new Vector3(0, -45, 200), machine.transform));

            GameObject normalBasket = Basket("Basket", scene.transform, 1f);
            GameObject bigBasket = Basket("BigBasket", scene.transform, 1.5f);
            // Only the normal basket is active at first; the controller receives both baskets
            // through NormalBasket and BigBasket.
            bigBasket.SetActive(false);
            // The net hangs from the normal basket's anchor, where the arranger puts it at Start.
            GameObject net = SceneKit.Make("Net", scene.transform);
            SceneKit.Add<Cloth>(net);
            SceneKit.Add<ClothController>(net);
            // The anchor sits at (0, -5, 0) under the normal basket, which is the offset GameScene
            // gives its net directly. Because it is a child of the basket, it follows the basket
            // wherever the basket is moved.
            Transform netAnchor = SceneKit.Make("NetAnchor", new Vector3(0, -5, 0), normalBasket.transform).transform;
            SceneKit.Add<InSceneArranger>(scene, a =>
            {
                a.IteemsToArrange = new[] { new ArrangeTuple { GameObject = net.transform, ArrangePosition = netAnchor } };
                a.ArrangeOnStart = true;
            });
            GameObject balls = SceneKit.Make("Balls", scene.transform);

            SceneKit.MakeAudioController();

            // One prefab per entry of GameScene.BallSizes, so eleven balls named Ball_0 to
            // Ball_10. Each ball's material is looked up by that same name.
            var ballPrefabs = new GameObject[GameScene.BallSizes.Length];
            for (int i = 0; i < ballPrefabs.Length; i++)
            {
                ballPrefabs[i] = BallPrefab("Ball_" + i, GameScene.BallSizes[i], prefabs.transform);
            }
            GameObject number = SceneKit.Make("Number", prefabs.transform);
            SceneKit.Add<MeshRenderer>(number, r => r.material = SceneKit.MaterialNamed("number"));

            GameObject controllerObject = SceneKit.Make("GameController");
            GameController game = SceneKit.Add<GameController>(controllerObject, g =>
            {
                g.BallsPrefabs = ballPrefabs;
                // Four level times, the same count that is passed to SceneKit.Materials for the
                // machine and handler skins.
                g.LevelTimes = new[] { 40f, 35f, 30f, 25f };
                g.MainTableRenderer = table;
                g.MainHandlerRenderer = handler;
                g.MainGroundRenderer = ground;
                g.BackOfHandlerRenderer = handlerBack;
                g.BasketBallMachineSkins = SceneKit.Materials("machine_", 4);
                g.BasketBallHandlerSkins = SceneKit.Materials("handler_", 4);
                // The clone gives the controller its own array, so any write to BallsSizes leaves
                // the shared static table in GameScene untouched.
                g.BallsSizes = (float[])GameScene.BallSizes.Clone();
                g.ExtraScaleForBall = 2f;
                g.NormalBasket = normalBasket;
                g.BigBasket = bigBasket;
                g.BallsParent = balls.transform;
                g.NumberPrefab = number;
                // The textures are blank 256×256 images told apart only by their names, which are
                // the same count-down names GameScene gives main.sprites.
                g.NumberPrefabs = new[]
                {
                    new Texture2D(256, 256) { name = "count_3" }, new Texture2D(256, 256) { name = "count_2" },
                    new Texture2D(256, 256) { name = "count_1" }, new Texture2D(256, 256) { name = "count_go" }
                };
            });

            // The colliders: each reports balls (tag "ball") to the GameController.
            BackCollider back = Trigger<BackCollider>("BackCollider", machine.transform, new Vector3(0, -25, 230), new Vector3(80, 10, 60), game, true, true, false, "backCollider1");
            // A drop trigger reports enter only. Its 8-unit width under the normal basket and 12
            // under the big one follow the same 1.5 ratio as the baskets' rims.
            Trigger<DropCollider>("DropCollider", normalBasket.transform, new Vector3(0, -4, 0), new Vector3(8, 2, 8), game, true, false, false);
            Trigger<DropCollider>("DropCollider", bigBasket.transform, new Vector3(0, -4, 0), new Vector3(12, 2, 12), game, true, false, false);
            // The ground trigger is the same box GameScene uses for nullz, 200 by 300 units and
            // lying below the table, and it reports entry only.
            Trigger<GroundCollider>("GroundCollider", machine.transform, new Vector3(0, -42, 200), new Vector3(200, 4, 300), game, true, false, false);
            // With collision true, Trigger makes these boxes solid, so only CollisionEnter fires
            // and TriggerEnter and TriggerExit are off. The tags reuse the wall tags from
            // GameScene.
            SideCollider left = Trigger<SideCollider>("LeftCollider", machine.transform, new Vector3(-42, 0, 200), new Vector3(4, 60, 200), game, false, false, true, "leftCollider");
            SideCollider right = Trigger<SideCollider>("RightCollider", machine.transform, new Vector3(42, 0, 200), new Vector3(4, 60, 200), game, false, false, true, "rightCollider");
            MachineBackCollider machineBack = Trigger<MachineBackCollider>("MachineBackCollider", machine.transform, new Vector3(0, 20, 300), new Vector3(80, 80, 4), game, false, false, true, "backCollider2");

            // The drawer gets two pairs: left wall to right wall across the table, and the back
            // trigger to the machine's back wall, drawn in pure green.
            SceneKit.Add<GizmoLineDrawer>(machine, d =>
            {
                d.Points = new[]
                {
                    new VectorTuple { Start = left.transform, End = right.transform },
                    new VectorTuple { Start = back.transform, End = machineBack.transform }
                };
                d.LineColor = new Color(0, 1, 0);
            });

            // The wallpaper behind the machine, its glow, and the lamps on its front.
            GameObject wallpaper = SceneKit.Make("Wallpaper", new Vector3(0, 20, 400), scene.transform);
            // The wallpaper is a blank sprite named wallpaper_0, and the fitter rescales it to the
            // camera once at Start.
            SpriteRenderer wallpaperSprite = SceneKit.Add<SpriteRenderer>(wallpaper, r => r.sprite = SceneKit.Blank("wallpaper_0"));
            SceneKit.Add<CameraRectFitter>(wallpaper, f =>
            {
                f.SpriteRenderer = wallpaperSprite;
                f.RescaleOnStart = true;
            });
            GameObject glow = SceneKit.Make("Glow", new Vector3(0, 50, 290), machine.transform);
            MeshRenderer glowRenderer = SceneKit.Add<MeshRenderer>(glow, r => r.material = SceneKit.MaterialNamed("glow"));
            // The shader offset on the glow runs from -1 to 1 at speed 1.
            SceneKit.Add<OffsetAnimatorFromShader>(glow, o =>
            {
                o.Renderer = glowRenderer;
                o.StartValue = -1;
                o.EndValue = 1;
                o.AnimationSpeed = 1;
            });
            // Four lamps in each row: the number lamps are laid out horizontally and the level
            // lamps vertically, both with 0.5 spacing.
            Tiles("NumberLamps", machine.transform, new Vector3(-20, 55, 285), 4).AddComponent<HorizontalTileAranger>().Spacing = 0.5f;
            Tiles("LevelLamps", machine.transform, new Vector3(30, 30, 285), 4).AddComponent<VerticalTileAranger>().Spacing = 0.5f;

            // The pool of stars shown over the basket, made at Start and handed out by index 0.
            GameObject star = SceneKit.Make("Star", prefabs.transform);
            MeshRenderer starRenderer = SceneKit.Add<MeshRenderer>(star, r => r.material = SceneKit.MaterialNamed("star"));
            Rotator rotator = SceneKit.Add<Rotator>(star);
            // The rotator is listed as a component the pool object can turn off, so a star parked
            // in the pool does not keep spinning.
            SceneKit.Add<PoolObject>(star, p =>
            {
                p.ObjectRenderer = starRenderer;
                p.DisablableComponents = new MonoBehaviour[] { rotator };
            });
            SceneKit.Add<PoolManager>(SceneKit.Make("PoolManager"), p =>
            {
                // IsCreated false leaves the five stars to be made at Start. Hidden stars wait at
                // y -100, below the ground trigger at y -42.
                p.Items = new[] { new PoolItem { Prefab = star, Count = 5, IsCreated = false } };
                p.PoolItemHidePosition = new Vector3(0, -100, 0);
            });

            GameObject cameraObject = SceneKit.MakeCamera(new Vector3(-0.06f, 3.329777f, 65.20628f));
            cameraObject.GetComponent<Camera>().fieldOfView = 68;
            SceneKit.Add<AudioSource>(cameraObject);

            // The canvas with the score and the time.
            GameObject canvas = SceneKit.Ui("Canvas");
            CanvasScaler scaler = SceneKit.Add<CanvasScaler>(canvas);
            SceneKit.Add<IPhoneXScaleHelper>(canvas, h => h.UICanvas = scaler);
            GameObject score = SceneKit.Ui("ScoreController", canvas.transform);
            Text scoreLabel = SceneKit.MakeText("ScoreLabel", score.transform, "0");
            // The label is written into the private field _ScoreLabel by name through
            // SceneKit.SetField. Both labels start at "0".
            SceneKit.Add<ScoreController>(score, s => SceneKit.SetField(s, "_ScoreLabel", scoreLabel));
            GameObject time = SceneKit.Ui("TimeController", canvas.transform);
            Text timeLabel = SceneKit.MakeText("TimeLabel", time.transform, "0");
            SceneKit.Add<TimeController>(time, t => SceneKit.SetField(t, "_TimeLabel", timeLabel));
        }

        /// <summary>An ActionTrigger collider: a trigger box for enter/exit, a solid one for collisions.</summary>
        static T Trigger<T>(string name, Transform parent, Vector3 position, Vector3 size, GameController game,
            bool enter, bool exit, bool collision, string tag = null) where T : ActionTrigger
        {
            // The box is a trigger exactly when collision is false. Back, drop and ground
            // therefore become trigger zones, while left, right and machine back become solid
            // walls.
            GameObject g = GameScene.Box(name, parent, position, size, !collision, tag);
            return SceneKit.Add<T>(g, t =>
            {
                // Only objects tagged "ball" count; BallPrefab gives every prefab that tag.
                t.TagsToCheck = new[] { "ball" };
                t.TriggerEnter = enter;
                t.TriggerExit = exit;
                t.CollisionEnter = collision;
                t.Game = game;
            });
        }

        /// <summary>A row of lamp sprites, laid out by the tile arranger put on it.</summary>
        static GameObject Tiles(string name, Transform parent, Vector3 position, int count)
        {
            // Each lamp is made at the local origin; the arranger that Build adds to the returned
            // row spreads the lamps out.
            GameObject tiles = SceneKit.Make(name, position, parent);
            for (int i = 0; i < count; i++)
            {
                SceneKit.Add<SpriteRenderer>(SceneKit.Make("Lamp" + i, tiles.transform), r => r.sprite = SceneKit.Blank("lamp"));
            }
            return tiles;
        }

        static GameObject Basket(string name, Transform parent, float scale)
        {
            // Both baskets stand at (0, 20, 260). The scale changes only the rim's width: 12 for
            // the normal basket and 18 for the big one.
            GameObject basket = SceneKit.Make(name, new Vector3(0, 20, 260), parent);
            SceneKit.Add<MeshRenderer>(SceneKit.Make("Board", new Vector3(0, 10, 12), basket.transform),
                r => r.material = SceneKit.MaterialNamed("board"));
            // The rim is a solid box with no renderer. The drop trigger below it is added
            // separately by Build.
            GameScene.Box("Rim", basket.transform, Vector3.zero, new Vector3(12 * scale, 1, 12 * scale), false);
            return basket;
        }

        /// <summary>A ball prefab: GameController names and tags the clones and detaches their shadow.</summary>
        static GameObject BallPrefab(string name, float size, Transform holder)
        {
            GameObject ball = SceneKit.Make(name, holder);
            ball.tag = "ball";
            SceneKit.Add<MeshRenderer>(ball, r => r.material = SceneKit.MaterialNamed(name));
            SceneKit.Add<BallController>(ball, b => b.CanPickUp = true);
            SceneKit.Add<Rigidbody>(ball);
            // Dividing by the model scale keeps the world radius near BallRadius once the object
            // is scaled by size. For example, size 5.5 gives 5 / 5.5 ≈ 0.91.
            SceneKit.Add<SphereCollider>(ball, c => c.radius = GameScene.BallRadius / size);
            GameObject shadow = SceneKit.Make("Shadow", ball.transform);
            SceneKit.Add<MeshRenderer>(shadow, r => r.material = SceneKit.MaterialNamed("shadow"));
            return ball;
        }
    }
}
