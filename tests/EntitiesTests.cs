/*
 * Exercises the framework's nodes, pools, buttons, screens, popups, colour and fade helpers, post
 * effects and tween sequences by building GameObjects in process and advancing the static
 * PlayerLoop by counted frames. Each test makes its objects through the small helpers at the top,
 * acts on them, runs a number of frames, then checks positions, scales, flags and callbacks. The
 * frame counts are picked to land clearly before or after a tween's duration: a check made part
 * way only bounds a value with InRange, while a check made after the end tests the final value.
 * The loop and Resources registrations are static, so each test starts from a reset loop.
 */
using System.Reflection;

using Telretor.Entities;
using Telretor.Post;
using Telretor.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

using Button = Telretor.Entities.Button;
using Text = UnityEngine.UI.Text;

namespace Telretor.Tests
{
    /// <summary>
    /// The framework's nodes, pools, buttons, screens, colour helpers, post effects and tween
    /// sequences, run in process on the engine stand-in.
    /// </summary>
    public class EntitiesTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this constructor resets the shared loop
        /// before each one; frame counts in a test then start from a reset PlayerLoop rather than
        /// one an earlier test advanced.
        /// </summary>
        public EntitiesTests()
        {
            PlayerLoop.Reset();
        }

        // Helpers -------------------------------------------------------------

        class CountingNode : Node
        {
            /// <summary>
            /// Counts how often the OnCreate and OnDestroy hooks run, so a test can check that
            /// repeated Create or Destroy calls fire each hook once per cycle.
            /// </summary>
            public int created, destroyed;

            protected override void OnCreate() { this.created++; }

            protected override void OnDestroy() { this.destroyed++; }
        }

        /// <summary>
        /// The flag is set after the base lock and cleared after the base unlock, so tests can read
        /// the lock state without reaching into the base class.
        /// </summary>
        class LockScreen : Telretor.Screens.Screen
        {
            public bool locked;

            protected override void LockContent() { base.LockContent(); this.locked = true; }

            protected override void UnlockContent() { base.UnlockContent(); this.locked = false; }
        }

        /// <summary>
        /// Gives popups the same lock observation that LockScreen gives screens.
        /// </summary>
        class LockPopup : Popup
        {
            public bool locked;

            protected override void LockContent() { base.LockContent(); this.locked = true; }

            protected override void UnlockContent() { base.UnlockContent(); this.locked = false; }
        }

        class WiredButton : Button
        {
            /// <summary>
            /// Assigns the content offset and the click and move events from inside a subclass,
            /// where the test cannot reach them directly.
            /// </summary>
            public void Wire(Vector3 offset, UnityEvent click, UnityEvent move)
            {
                this.contentOffset = offset;
                this.pointerClick = click;
                this.pointerMove = move;
            }
        }

        static T Make<T>(string name = "node") where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        static Sprite NewSprite(int width, int height, string name = "sprite")
        {
            // The rect covers the whole texture, so the sprite measures width by height; the Misc
            // test relies on a 16 by 8 sprite sizing the RectTransform to (16, 8).
            Sprite sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0, 0));
            sprite.name = name;
            return sprite;
        }

        /// <summary>A pool of a registered prefab, as PoolsManager builds one.</summary>
        static Pool NewPool(bool body = false)
        {
            // Gravity is off on the optional body, so only the velocity a test sets moves it; the
            // prefab is registered under Prefabs/ball before the Pool is built around its Node.
            GameObject prefab = new GameObject("ball");
            if (body)
            {
                prefab.AddComponent<Rigidbody>().useGravity = false;
            }
            Node reference = prefab.AddComponent<Node>();
            Resources.Register("Prefabs/ball", prefab);
            return new Pool(reference);
        }

        /// <summary>A frame filled with one colour, as a camera renders it.</summary>
        static RenderTexture Rendered(Color color)
        {
            // The 2x2 target is rendered once with the background colour, giving a frame of one
            // colour, so any pixel read back stands for the whole image.
            Camera camera = Make<Camera>("camera");
            camera.backgroundColor = color;
            camera.targetTexture = new RenderTexture(2, 2, 24);
            camera.Render();
            return camera.targetTexture;
        }

        /// <summary>Calls OnRenderImage as the engine does for an effect on a camera.</summary>
        static RenderTexture RenderImage(MonoBehaviour effect, RenderTexture source)
        {
            RenderTexture destination = new RenderTexture(2, 2, 24);
            // OnRenderImage is non-public, so it is found by reflection with the Instance and
            // NonPublic flags and called with a fresh 2x2 destination, which is returned for Pixel
            // to read.
            effect.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(effect, new object[] { source, destination });
            return destination;
        }

        static Color32 Pixel(Texture texture)
        {
            // Reads element 0 of Texture's non-public pixels array; the frames here are one
            // colour, so the first pixel is enough.
            return ((Color32[]) typeof(Texture).GetField("pixels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(texture))[0];
        }

        // Node ----------------------------------------------------------------

        [Fact]
        public void Node_StartHidesOrCreates_CreateAndDestroyRunOncePerCycleAndStopTweens()
        {
            // hidden is disabled at start while shown is created at start; one frame lets both
            // starts run.
            CountingNode hidden = Make<CountingNode>(), shown = Make<CountingNode>();
            hidden.disableOnStart = true;

            PlayerLoop.Frames(1);

            Assert.False(hidden.gameObject.activeSelf);
            // Hiding on start happens without OnDestroy, so destroyed stays 0.
            Assert.Equal(0, hidden.destroyed);
            Assert.Equal(1, shown.created);
            Assert.True(shown.states.create);

            // The second Create on a node already created is ignored: created stays 1.
            hidden.Create();
            hidden.Create();
            Assert.Equal(1, hidden.created);
            Assert.True(hidden.gameObject.activeSelf);

            // A 1 second move to x 10 is cut after 10 frames by Destroy, which also stops the
            // tween; InRange only bounds the partial x between 0.1 and 9.
            hidden.MoveBy(1, 10);
            PlayerLoop.Frames(10);
            hidden.Destroy();
            hidden.Destroy();
            float x = hidden.transform.localPosition.x;

            Assert.Equal(1, hidden.destroyed);
            Assert.False(hidden.gameObject.activeSelf);
            Assert.InRange(x, 0.1f, 9f);

            // Creating again does not resume the stopped tween: after 60 more frames x is
            // unchanged.
            hidden.Create();
            PlayerLoop.Frames(60);
            Assert.Equal(x, hidden.transform.localPosition.x);
        }

        // Pool ----------------------------------------------------------------

        [Fact]
        public void Pool_ReusesFreedNodes_SwapsSlots_AndClearFreesAll()
        {
            Pool pool = NewPool();

            Node a = pool.Create(), b = pool.Create();
            PlayerLoop.Frames(1);

            Assert.NotSame(a, b);
            Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf);

            // Destroying a swaps it with b in the pool's slots: a goes to index 1 and b to index
            // 0, so the freed node sits after the live one.
            a.Destroy();
            Assert.False(a.gameObject.activeSelf);
            Assert.Equal(1, a.GetPoolIndex());
            Assert.Equal(0, b.GetPoolIndex());

            // Create hands back the freed node instead of making a new one; after b is freed and
            // taken back too, the pool still holds just two elements.
            Assert.Same(a, pool.Create());
            b.Destroy();
            Assert.Same(b, pool.Create());
            Assert.Equal(2, pool.GetElements().Count);

            // Clear deactivates every node but keeps them; the next Create reuses one of the two,
            // leaving the count at 2.
            pool.Clear();
            Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf);

            Node again = pool.Create();
            Assert.True(again == a || again == b);
            Assert.True(again.gameObject.activeSelf);
            Assert.Equal(2, pool.GetElements().Count);
        }

        [Fact]
        public void Pool_PauseHoldsBodiesAndTweens_ResumeGoesOn()
        {
            Pool pool = NewPool(true);
            Node ball = pool.Create();
            Rigidbody body = ball.GetComponent<Rigidbody>();
            // The body flies along x at 6 while a 1 second tween raises y by 10; six frames move
            // both before the pause.
            body.velocity = new Vector3(6, 0, 0);
            ball.MoveBy(1, 0, 10);

            PlayerLoop.Frames(6);
            // Pause makes the body kinematic and holds the tween, so 30 frames leave the position
            // exactly as held.
            pool.Pause();
            Vector3 held = ball.transform.position;
            PlayerLoop.Frames(30);

            Assert.True(held.x > 0 && held.y > 0);
            Assert.True(body.isKinematic);
            Assert.Equal(held, ball.transform.position);

            // Resume restores the velocity from before the pause and lets the tween go on; after
            // 60 frames x has moved over 0.5 further and y ends at 10.
            pool.Resume();
            Assert.False(body.isKinematic);
            Assert.Equal(new Vector3(6, 0, 0), body.velocity);
            PlayerLoop.Frames(60);

            Assert.True(ball.transform.position.x > held.x + 0.5f);
            Assert.Equal(10, ball.transform.localPosition.y, 3);
        }

        // Button --------------------------------------------------------------

        static WiredButton NewButton(Sprite idle, out Image image, out Transform content)
        {
            // The label child is the content that the press offset shifts; one frame runs before
            // the button is returned, so its start-up is done before the test wires it.
            GameObject go = new GameObject("button");
            go.AddComponent<RectTransform>();
            image = go.AddComponent<Image>();
            image.sprite = idle;
            content = new GameObject("label").transform;
            content.SetParent(go.transform, false);
            WiredButton button = go.AddComponent<WiredButton>();
            PlayerLoop.Frames(1);
            return button;
        }

        [Fact]
        public void Button_PressShowsSpriteScaleAndOffset_ReleaseRestores()
        {
            Sprite idle = NewSprite(4, 4), pressed = NewSprite(4, 4);
            WiredButton button = NewButton(idle, out Image image, out Transform content);
            int moves = 0;
            UnityEvent move = new UnityEvent();
            // Counts pointerMove calls: the test expects one per frame while the button is held,
            // so 6 after six frames, and none after release.
            move.AddListener(() => moves++);
            button.Wire(new Vector3(0, -4, 0), null, move);
            button.buttonSprites.onPointerDown = pressed;
            // The press scales to 0.5 over 1 second and the release back to 1 over 0.1 seconds, so
            // six frames into the press the scale is only part way down.
            button.buttonScale.onPointerDown = new Button.ButtonScaleParameter { scale = 0.5, time = 1 };
            button.buttonScale.onPointerUp = new Button.ButtonScaleParameter { scale = 1, time = 0.1 };

            // The press swaps in the pressed sprite and moves the content by the offset at once,
            // before any frame runs.
            button.OnPointerDown(new PointerEventData());
            Assert.Same(pressed, image.sprite);
            Assert.Equal(-4, content.localPosition.y);

            PlayerLoop.Frames(6);
            Assert.InRange(button.transform.localScale.x, 0.5f, 0.99f);
            Assert.Equal(6, moves);

            // The release scale replaces the slower press scale, which must not go on afterwards.
            button.OnPointerUp(new PointerEventData());
            // Release restores the idle sprite and puts the content back at y 0 straight away.
            Assert.Same(idle, image.sprite);
            Assert.Equal(0, content.localPosition.y);

            PlayerLoop.Frames(60);
            Assert.Equal(1, button.transform.localScale.x, 3);
            Assert.Equal(6, moves);
        }

        [Fact]
        public void Button_ClickRaisesEvents_UnlessInteractionsOffOrStaticHandlersDisabled()
        {
            Sprite idle = NewSprite(4, 4), clicked = NewSprite(4, 4), off = NewSprite(4, 4);
            WiredButton button = NewButton(idle, out Image image, out Transform content);
            int clicks = 0, statics = 0;
            Sprite seen = null;
            UnityEvent click = new UnityEvent();
            click.AddListener(() => clicks++);
            button.Wire(new Vector3(0, -4, 0), click, null);
            button.buttonSprites.onPointerClick = clicked;
            button.buttonSprites.onDisabled = off;
            // The static handler records the image's sprite when it is raised, which shows the
            // click sprite is already set before Clicked fires.
            System.Action<Button> handler = sender =>
            {
                Assert.Same(button, sender);
                seen = image.sprite;
                statics++;
            };

            // Clicked is static, so the handler is removed in finally; left attached, it would go
            // on counting clicks made in later tests.
            Button.Clicked += handler;
            try
            {
                button.OnPointerClick(new PointerEventData());
                Assert.Equal(1, clicks);
                Assert.Equal(1, statics);
                Assert.Same(clicked, seen);

                // With interactions off the disabled sprite shows, and neither press nor click
                // moves the content or raises either event.
                button.DisableInteractions();
                Assert.Same(off, image.sprite);
                button.OnPointerDown(new PointerEventData());
                button.OnPointerClick(new PointerEventData());
                Assert.Equal(1, clicks);
                Assert.Equal(1, statics);
                Assert.Equal(0, content.localPosition.y);

                button.SetInteractions(true);
                // With static handlers off, this button still raises its own click event but skips
                // Clicked: clicks goes to 2 while statics stays 1.
                button.disableStaticHandlers = true;
                button.OnPointerClick(new PointerEventData());
                Assert.Equal(2, clicks);
                Assert.Equal(1, statics);
            }
            finally
            {
                Button.Clicked -= handler;
            }
        }

        // Screen and Popup ----------------------------------------------------

        [Fact]
        public void Screen_ShowAndHideWaitTheirTimes_LockWhileAnimating_HideDestroysAfterCallback()
        {
            LockScreen screen = Make<LockScreen>("screen");
            // With 0.5 second show and hide times, the test relies on 25 frames falling short of
            // the animation and 35 passing it; the screen stays locked for the whole show.
            screen.shouldLockContentOnStartShowing = true;
            screen.showingAnimationTime = 0.5f;
            screen.hidingAnimationTime = 0.5f;
            bool shown = false;
            bool? aliveInCallback = null;

            screen.Show(() => shown = true);
            Assert.True(screen.gameObject.activeSelf);
            Assert.True(screen.locked);

            PlayerLoop.Frames(25);
            Assert.False(shown);
            Assert.True(screen.locked);

            PlayerLoop.Frames(10);
            Assert.True(shown);
            Assert.False(screen.locked);

            // The hide callback records states.create and the test expects true: the callback runs
            // before the screen is destroyed and deactivated.
            screen.Hide(() => aliveInCallback = screen.states.create);
            Assert.True(screen.locked);

            PlayerLoop.Frames(25);
            Assert.Null(aliveInCallback);
            Assert.True(screen.gameObject.activeSelf);

            PlayerLoop.Frames(10);
            Assert.True(aliveInCallback);
            Assert.False(screen.states.create);
            Assert.False(screen.gameObject.activeSelf);

            // Shown again after that hide left it locked: it stays locked until the show ends.
            screen.Show();
            Assert.True(screen.locked);
            PlayerLoop.Frames(35);
            Assert.False(screen.locked);
        }

        [Fact]
        public void Popup_ToggleShowsAndHides_ShowWhenVisibleCallsAtOnce_HideWhenHiddenNever()
        {
            LockPopup popup = Make<LockPopup>("popup");
            popup.hidingAnimationTime = 0.25f;
            int shown = 0, hidden = 0, late = 0;

            // Toggle on a hidden popup shows it; with the default showing time, one frame is
            // enough for the callback.
            popup.Toggle(() => shown++);
            PlayerLoop.Frames(1);
            Assert.Equal(1, shown);

            // Show on a popup already visible calls back at once, with no frame run.
            popup.Show(() => shown++);
            Assert.Equal(2, shown);

            // Toggle on the visible popup hides it; 20 frames cover the 0.25 second hiding time.
            popup.Toggle(() => hidden++);
            PlayerLoop.Frames(20);
            Assert.Equal(1, hidden);
            Assert.False(popup.gameObject.activeSelf);

            // Hide on a popup already hidden never calls back, even after 20 frames.
            popup.Hide(() => late++);
            PlayerLoop.Frames(20);
            Assert.Equal(0, late);
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal(2, shown);

            // A lock-on-show popup shown again after a hide left it locked stays locked until the show ends.
            popup.shouldLockContentOnStartShowing = true;
            popup.showingAnimationTime = 0.25f;
            popup.Show();
            Assert.True(popup.locked);
            PlayerLoop.Frames(20);
            Assert.False(popup.locked);
        }

        // Colour and misc helpers ---------------------------------------------

        [Fact]
        public void Color_SetColorTintsEveryPart_MaterialColorKeepsAlphaOne()
        {
            Node node = Make<Node>();
            Image image = node.gameObject.AddComponent<Image>();
            Text text = node.gameObject.AddComponent<Text>();
            MeshRenderer mesh = node.gameObject.AddComponent<MeshRenderer>();
            Color tint = new Color(0.2f, 0.4f, 0.6f, 0.5f);

            // SetColor takes doubles and tints the Image, the Text and the MeshRenderer's material
            // alike, and GetColor reads the same tint back.
            node.SetColor(0.2, 0.4, 0.6, 0.5);

            Assert.Equal(tint, image.color);
            Assert.Equal(tint, text.color);
            Assert.Equal(tint, mesh.material.color);
            Assert.Equal(tint, node.GetColor());

            Material material = new Material(Shader.Find("Standard"));
            // This SetColor on a Material keeps alpha at 1 whatever the tint's alpha, so 0.5
            // becomes 1.
            material.SetColor(tint);
            Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 1), material.color);
        }

        [Fact]
        public void Fade_CanvasGroupGoesFirst_FadeTweenKeepsRgb()
        {
            Node group = Make<Node>();
            CanvasGroup canvas = group.gameObject.AddComponent<CanvasGroup>();
            Image image = group.gameObject.AddComponent<Image>();

            // With a CanvasGroup present, SetFade sets the group's alpha and leaves the Image's
            // own alpha at 1.
            group.SetFade(0.3);
            Assert.Equal(0.3f, canvas.alpha);
            Assert.Equal(1f, image.color.a);

            Node sprite = Make<Node>();
            SpriteRenderer renderer = sprite.gameObject.AddComponent<SpriteRenderer>();
            renderer.color = new Color(1, 0, 0);

            // Fade to 0 over 0.5 seconds: 15 frames leave alpha part way, and after 20 more the
            // colour is red with alpha 0, its RGB untouched.
            sprite.Fade(0.5, 0);
            PlayerLoop.Frames(15);
            Assert.InRange(renderer.color.a, 0.01f, 0.99f);

            PlayerLoop.Frames(20);
            Assert.Equal(new Color(1, 0, 0, 0), renderer.color);
        }

        [Fact]
        public void Misc_SpriteFromResourcesSizesImage_WhiteSquareIgnored_TextureAndLayerSet()
        {
            Node node = Make<Node>();
            node.gameObject.AddComponent<RectTransform>();
            Image image = node.gameObject.AddComponent<Image>();
            Sprite star = NewSprite(16, 8, "star");
            Resources.Register("Sprites/star", star);

            // SetSprite with a path loads the registered sprite and sizes the RectTransform to its
            // 16 by 8 pixels.
            node.SetSprite("Sprites/star");
            Assert.Same(star, image.sprite);
            Assert.Equal(new Vector2(16, 8), ((RectTransform) node.transform).sizeDelta);

            // A sprite named white-square is ignored, leaving the star in place.
            node.SetSprite(NewSprite(2, 2, "white-square"));
            Assert.Same(star, image.sprite);

            node.SetLayer(5);
            Assert.Equal(5, node.gameObject.layer);

            Node mesh = Make<Node>();
            MeshRenderer renderer = mesh.gameObject.AddComponent<MeshRenderer>();
            Texture2D wood = new Texture2D(4, 4);
            Resources.Register("Textures/wood", wood);

            mesh.SetTexture("Textures/wood");
            Assert.Same(wood, renderer.material.mainTexture);

            // A path with nothing registered leaves the material with no main texture rather than
            // keeping wood.
            mesh.SetTexture("Textures/missing");
            Assert.Null(renderer.material.mainTexture);
        }

        // Post effects --------------------------------------------------------

        [Fact]
        public void Blur_ZeroRadiusPassesFrameThrough_RadiusBlitsThroughMaterial()
        {
            Blur blur = Make<Blur>("camera");
            RenderTexture source = Rendered(new Color(1, 0, 0));

            // Radius 0 passes the red frame through unchanged; at 0.5 the frame is still red,
            // since blurring a single colour leaves that colour.
            Assert.Equal(new Color32(255, 0, 0, 255), Pixel(RenderImage(blur, source)));

            blur.radius = 0.5f;
            Assert.Equal(new Color32(255, 0, 0, 255), Pixel(RenderImage(blur, source)));
        }

        [Fact]
        public void Grayscale_AnimateTweensIntensity_ZeroPassesFrameThrough()
        {
            Grayscale grayscale = Make<Grayscale>("camera");
            RenderTexture source = Rendered(new Color(0, 1, 0));

            Assert.Equal(new Color32(0, 255, 0, 255), Pixel(RenderImage(grayscale, source)));

            // Animate tweens intensity to 1 over 0.5 seconds: part way after 15 frames, exactly 1
            // after 35.
            grayscale.Animate(0.5, 1);
            PlayerLoop.Frames(15);
            Assert.InRange(grayscale.intensity, 0.01f, 0.99f);

            PlayerLoop.Frames(20);
            Assert.Equal(1f, grayscale.intensity);
            Assert.Equal(new Color32(0, 255, 0, 255), Pixel(RenderImage(grayscale, source)));
        }

        // Tweener sequences ---------------------------------------------------

        [Fact]
        public void Sequence_PlaysStepsInTurn_EachReadingItsStartWhenReached()
        {
            Node node = Make<Node>();
            float xAtFinish = -1;

            // Each step starts when the one before ends, and Scale reads its start scale only
            // then; Finish runs between the move and the delay.
            node.Sequence(
                node.Move(0.5, 10, 0, 0),
                node.Finish(() => xAtFinish = node.transform.localPosition.x),
                node.Delay(0.25),
                node.Scale(0.5, 2));

            // 15 frames into the 0.5 second move, x is part way and Finish has not run; after 20
            // more it has run with x at 10, while the delay keeps the scale at 1.
            PlayerLoop.Frames(15);
            Assert.InRange(node.transform.localPosition.x, 0.1f, 9.9f);
            Assert.Equal(-1, xAtFinish);

            PlayerLoop.Frames(20);
            Assert.Equal(10, xAtFinish, 3);
            Assert.Equal(1, node.transform.localScale.x);

            // 45 more frames cover the 0.25 second delay and the 0.5 second scale, ending at scale
            // 2 with x still 10.
            PlayerLoop.Frames(45);
            Assert.Equal(2, node.transform.localScale.x, 3);
            Assert.Equal(10, node.transform.localPosition.x, 3);
        }

        [Fact]
        public void Sequence_NameSetsSpeedAndStopTweenKillsWithoutFinish()
        {
            Node node = Make<Node>();
            // Name tags the sequence as walk, so SetTweenSpeed can double it: the 1 second move
            // ends within 32 frames.
            node.Sequence(node.MoveBy(1, 10), node.Name("walk"));
            node.SetTweenSpeed("walk", 2);

            PlayerLoop.Frames(32);
            Assert.Equal(10, node.transform.localPosition.x, 3);

            bool finished = false;
            // The second walk sequence is stopped by name after 10 frames: y stays where it
            // stopped and Finish never runs.
            node.Sequence(node.MoveBy(1, 0, 10), node.Finish(() => finished = true), node.Name("walk"));
            PlayerLoop.Frames(10);
            node.StopTween("walk");
            float y = node.transform.localPosition.y;
            PlayerLoop.Frames(60);

            Assert.InRange(y, 0.1f, 9f);
            Assert.Equal(y, node.transform.localPosition.y);
            Assert.False(finished);
        }

        [Fact]
        public void Sequence_LoopsRestartUntilStopped_PauseHoldsAndResumeGoesOn()
        {
            Node node = Make<Node>();
            int ends = 0;
            // Loops restarts the 0.25 second move with its Finish each time; 70 frames give four
            // ends.
            node.Sequence(node.MoveBy(0.25, 1), node.Finish(() => ends++), node.Loops());

            PlayerLoop.Frames(70);
            Assert.Equal(4, ends);

            // PauseTweens holds the loop for 60 frames with no end; after ResumeTweens, 30 frames
            // give two more.
            node.PauseTweens();
            PlayerLoop.Frames(60);
            Assert.Equal(4, ends);

            node.ResumeTweens();
            PlayerLoop.Frames(30);
            Assert.Equal(6, ends);

            // After StopTweens(false) the loop runs no more: 30 further frames add no end.
            node.StopTweens(false);
            PlayerLoop.Frames(30);
            Assert.Equal(6, ends);
        }
    }
}
