/*
 * Opens the menu or a game scene through Open, then checks the small scene utilities found there:
 * the star pool, start-up placement, editor hooks, a shader offset animation, transform extension
 * coroutines, the content clearer, the game scene's camera, net and bonus bar, and activateAfter.
 * Open always loads the menu first and waits 1.5 s, loads the target scene unless it is the menu,
 * and steps twice so start-up code has run. Each test then reads transforms, components, material
 * values or host records.
 */
using System.Linq;
using Example;
using Telrolin.ArcadeMachine;
using Telrolin.ArcadeMachine.Game;
using Telrolin.Game.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The scene utilities, in the scenes that hold them.</summary>
    public class SceneUtilityTests : GameTest
    {
        static void Open(string scene)
        {
            LoadMenu();
            EngineHost.Wait(1.5f);
            // The menu is always loaded first, so the target scene starts from the same state it
            // would have in play.
            if (scene != "Menu_2") Load(scene);
            EngineHost.Step(2);
        }

        static Transform At(string name) => Program.Find(name).transform;

        [Fact]
        public void PoolManagerHandsOutItsHiddenItemsInTurnAndAHandedOutStarRotates()
        {
            Open("GameController");
            // Collects every active object that carries a PoolObject. The scene must hold exactly
            // five, all parked at y = -100 with their renderer and rotator turned off.
            PoolObject[] stars = EngineHost.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<PoolObject>()).Where(p => p).ToArray();
            Assert.Equal(5, stars.Length);
            Assert.All(stars, s => Assert.Equal(new Vector3(0, -100, 0), s.transform.position));
            Assert.All(stars, s => Assert.False(s.ObjectRenderer.enabled || s.GetComponent<Rotator>().enabled));

            var pool = Find<PoolManager>("PoolManager");
            // Instantinate hands out a hidden item, moves it to the given position and turns its
            // renderer and rotator on.
            GameObject first = pool.Instantinate(0, new Vector3(1, 2, 3));
            Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
            Assert.True(first.GetComponent<Renderer>().enabled && first.GetComponent<Rotator>().enabled);
            EngineHost.Step(2);
            // After two steps only the handed-out star has turned, to 344 degrees about z (-16
            // wrapped into 0 to 360); the other stars stay at 0.
            Assert.Equal(344f, first.transform.eulerAngles.z, 1);
            Assert.All(stars.Where(s => s.gameObject != first), s => Assert.Equal(0f, s.transform.eulerAngles.z));

            // Five more requests: the first four return the four other stars, each once, and the
            // fifth returns the first star again, so the pool hands items out in turn even when
            // they are still out.
            GameObject[] next = Enumerable.Range(0, 5).Select(_ => pool.Instantinate(0)).ToArray();
            Assert.Equal(4, next.Take(4).Except(new[] { first }).Distinct().Count());
            Assert.Same(first, next[4]);
        }

        [Fact]
        public void StartArrangersPlaceTheNetFitTheWallpaperAndDropTheIPhoneXHelper()
        {
            Open("GameController");
            // The net has been moved onto its anchor's position.
            Assert.Equal(At("NetAnchor").position, At("Net").position);
            // The wallpaper fills the screen: y is 10 divided by 0.04, which is 250, and x is 250
            // times 1080/1920, which is 140.625.
            Assert.Equal(10f * 1080 / 1920 / 0.04f, At("Wallpaper").localScale.x, 2);
            Assert.Equal(10f / 0.04f, At("Wallpaper").localScale.y, 2);
            // On this screen the IPhoneXScaleHelper component has been removed from the canvas.
            Assert.Null(Program.Find("Canvas").GetComponent<IPhoneXScaleHelper>());
        }

        [Fact]
        public void EditorHooksLayOutTheLampTilesAndDrawTheGizmoLines()
        {
            Open("GameController");
            // OnValidate is sent by hand, as Unity's editor would send it. The lamp tiles are then
            // spaced 1.04 apart from 0.52, along x for the number lamps and along y for the level
            // lamps.
            EngineHost.Send(Program.Find("NumberLamps"), "OnValidate");
            EngineHost.Send(Program.Find("LevelLamps"), "OnValidate");
            float[] expected = { 0.52f, 1.56f, 2.6f, 3.64f };
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(expected[i], At("NumberLamps").GetChild(i).localPosition.x, 3);
                Assert.Equal(expected[i], At("LevelLamps").GetChild(i).localPosition.y, 3);
            }

            // OnDrawGizmos must record exactly two green lines, each between a pair of collider
            // positions, and no other gizmo records.
            EngineHost.Send(Program.Find("Machine"), "OnDrawGizmos");
            Color green = new Color(0, 1, 0);
            Assert.Equal(new[]
            {
                $"gizmo: line {At("LeftCollider").position} to {At("RightCollider").position} in {green}",
                $"gizmo: line {At("BackCollider").position} to {At("MachineBackCollider").position} in {green}"
            }, EngineHost.Records.Where(r => r.StartsWith("gizmo: ")));
        }

        [Fact]
        public void OffsetAnimatorEasesTheGlowUpAndWrapsBack()
        {
            Open("GameController");
            Material glow = Find<Renderer>("Glow").material;
            // Over 300 frames the offset must rise at least once and must jump at least once from
            // above 0.98 to below -0.9, which is the wrap back.
            float last = glow.GetFloat("_HoverOffsetY");
            bool rose = false, wrapped = false;
            for (int i = 0; i < 300; i++)
            {
                EngineHost.Step();
                float value = glow.GetFloat("_HoverOffsetY");
                rose |= value > last;
                wrapped |= value < -0.9f && last > 0.98f;
                last = value;
            }
            Assert.True(rose && wrapped);
        }

        [Fact]
        public void ExtensionMethodsEaseMovesAndTurnsAndFindAnimatorParameters()
        {
            Open("GameController");
            var host = Find<GameController>("GameController");
            // The coroutines run on the game controller. Three steps in, the mover must sit
            // strictly between 0.1 and 9.9, which shows it moves gradually rather than jumping.
            Transform mover = new GameObject("Mover").transform, target = new GameObject("Target").transform;
            host.StartCoroutine(mover.LerpTo(new Vector3(0, 10, 0), 2));
            host.StartCoroutine(mover.RotateTo(Quaternion.Euler(0, 90, 0), 2));
            EngineHost.Step(3);
            Assert.InRange(mover.position.y, 0.1f, 9.9f);
            EngineHost.Step(10);
            Assert.Equal(new Vector3(0, 10, 0), mover.position);
            Assert.Equal(90f, mover.eulerAngles.y, 2);

            target.rotation = Quaternion.Euler(0, 0, 45);
            // The overloads that take a Transform follow the target: the target moves after the
            // coroutines start, and the mover still ends at its new position and rotation.
            host.StartCoroutine(mover.LerpTo(target, 2));
            host.StartCoroutine(mover.RotateTo(target, 2));
            EngineHost.Step(3);
            target.position = new Vector3(20, 0, 0);
            EngineHost.Step(10);
            Assert.Equal(target.position, mover.position);
            Assert.Equal(target.rotation, mover.rotation);

            Animator animator = mover.gameObject.AddComponent<Animator>();
            // HasParameterOfType must match both the name and the type of the parameter.
            animator.parameters = new[] { new AnimatorControllerParameter { name = "Show", type = AnimatorControllerParameterType.Trigger } };
            Assert.True(animator.HasParameterOfType("Show", AnimatorControllerParameterType.Trigger));
            Assert.False(animator.HasParameterOfType("Show", AnimatorControllerParameterType.Bool));
            Assert.False(animator.HasParameterOfType("Hide", AnimatorControllerParameterType.Trigger));
        }

        [Fact]
        public void ContentClearerEmptiesTheObjectivesListWhenItsTabCloses()
        {
            Open("Menu_2");
            Do("click ButtonStore");
            EngineHost.Wait(0.5f);
            // Opening the objectives tab fills its list; one step after the store tab is selected,
            // the list is empty again.
            Do("click ButtonTabObjectives");
            EngineHost.Wait(0.5f);
            Transform list = At("ObjectivesContainer");
            Assert.True(list.childCount > 0);
            Do("click ButtonTabStore");
            EngineHost.Step();
            Assert.Equal(0, list.childCount);
        }

        [Fact]
        public void GameSceneFixesTheCameraPausesTheNetAndPlacesTheBonusBarForTheScreen()
        {
            // A 720 by 1280 screen has an aspect of 1.7778. The expected field of view
            // interpolates it between 1.3333 and 2.16: 0.4444 / 0.8267 * 12 + 68 gives about
            // 74.45.
            EngineHost.SetScreen(720, 1280);
            Open("Game_2");
            Camera camera = Camera.main;
            Assert.Equal((1280f / 720 - 1.3333f) / (2.16f - 1.3333f) * 12 + 68, camera.fieldOfView, 2);
            EngineHost.Wait(6f);
            // After six seconds the camera is no longer adjusted, so a field of view set by hand
            // stays at 50 through the next step.
            camera.fieldOfView = 50;
            EngineHost.Step();
            Assert.Equal(50, camera.fieldOfView);

            // Pausing turns off the net's cloth, and resuming turns it back on.
            Do("pause");
            Assert.False(Find<Cloth>("Net").enabled);
            Do("resume");
            Assert.True(Find<Cloth>("Net").enabled);

            // The bar is searched among all objects because it starts inactive. Once it is turned
            // on, its rect is placed at y = 50 for this screen.
            GameObject bar = EngineHost.Objects.First(g => g.name == "BonusBar");
            bar.SetActive(true);
            EngineHost.Step();
            Assert.Equal(50f, bar.GetComponent<BonusBarGUI>().m_barRect.y);
        }

        [Fact]
        public void ActivateAfterSwapsItsObjectsAfterItsDelay()
        {
            GameObject on = new GameObject("On"), off = new GameObject("Off");
            on.SetActive(false);
            // After four steps the objects are still as set up, with target off and tar2 on; after
            // eight steps they have swapped.
            activateAfter swap = new GameObject("Swap").AddComponent<activateAfter>();
            swap.target = on;
            swap.tar2 = off;
            swap.startAfter(true);
            EngineHost.Step(4);
            Assert.True(!on.activeSelf && off.activeSelf);
            EngineHost.Step(4);
            Assert.True(on.activeSelf && !off.activeSelf);
        }
    }
}
