/*
 * Exercises the particle system, the bloom component and the cavern level images against a real
 * device. Each test hands its body to OnDevice, which queues it on one background thread and
 * waits; that thread builds a Game and its device on first use. An exception from the body is
 * captured on that thread and rethrown on the test's own. The particle and bloom tests draw to a
 * render target or the back buffer and read the pixels back to judge what was drawn.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using TheNeverEndingGame;
using Xunit;

// These tests draw with a real GraphicsDevice (run them under xvfb-run) and load the built
// content from Content/ in the test output: ParticleEffect and smoke for particles, BloomExtract,
// GaussianBlur and BloomCombine for bloom.
public class GraphicsTests
{
    static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
    static Game game;

    static GraphicsTests()
    {
        // Consumes the work queue on a single thread for the life of the process. It is a
        // background thread, so it cannot keep the test process alive once the tests end.
        new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
    }

    // MonoGame's GL calls must all come from the thread that made the device, so every test
    // runs on one thread that owns a hidden game window. No multisampling: Xvfb's GL cannot
    // create a multisampled context.
    static void OnDevice(Action<Game> test)
    {
        // ExceptionDispatchInfo lets the waiting test thread rethrow the failure with its original
        // stack trace.
        ExceptionDispatchInfo error = null;
        using (ManualResetEventSlim done = new ManualResetEventSlim())
        {
            work.Add(() =>
            {
                try
                {
                    // The game and its device are made once, on this thread, and every later test
                    // shares them.
                    if (game == null)
                    {
                        Game created = new Game();
                        ((IGraphicsDeviceManager)new GraphicsDeviceManager(created)).CreateDevice();
                        created.Content.RootDirectory = "Content";
                        game = created;
                    }
                    test(game);
                }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                finally { done.Set(); }
            });
            // done is set in finally, so this wait ends whether the test body passed or threw.
            done.Wait();
        }
        error?.Throw();
    }

    class OneParticle : ParticleSystem
    {
        public OneParticle(Game game, ContentManager content) : base(game, content) { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "smoke";
            // With one slot, a second particle added while the first lives has nowhere to go.
            // Sizes of 1 at start and end keep the sprite the same size throughout.
            settings.MaxParticles = 1;
            settings.MinStartSize = settings.MaxStartSize = settings.MinEndSize = settings.MaxEndSize = 1;
            settings.BlendState = BlendState.Additive;
        }
    }

    [Fact]
    public void ParticleShowsUntilItsDurationAndThenFreesItsSlot()
    {
        OnDevice(game =>
        {
            GraphicsDevice device = game.GraphicsDevice;
            RenderTarget2D target = new RenderTarget2D(device, 128, 128, false, SurfaceFormat.Color, DepthFormat.Depth24);
            OneParticle particles = new OneParticle(game, game.Content);
            particles.Initialize();
            // The eye is 10 units from the origin with a 45 degree field of view, so half the view
            // spans 10 × tan 22.5° ≈ 4.1 units. x = -3 and x = 3 therefore fall well inside the
            // left and right halves.
            particles.SetCamera(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up),
                                Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 1, 100));
            Vector3 left = new Vector3(-3, 0, 0), right = new Vector3(3, 0, 0);

            // Brightness of the left and right halves after one frame of the given length.
            Func<double, Point> frame = seconds =>
            {
                GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(seconds));
                particles.Update(time);
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                particles.Draw(time);
                device.SetRenderTarget(null);
                Color[] pixels = new Color[128 * 128];
                target.GetData(pixels);
                Point sum = Point.Zero;
                for (int i = 0; i < pixels.Length; i++)
                {
                    // i % 128 is the column: columns 0 to 63 add to X and 64 to 127 add to Y. Only
                    // red is summed.
                    if (i % 128 < 64) sum.X += pixels[i].R; else sum.Y += pixels[i].R;
                }
                return sum;
            };

            particles.AddParticle(left, Vector3.Zero);
            particles.AddParticle(right, Vector3.Zero);   // the ring is full: dropped
            Point halfway = frame(0.5);
            Assert.True(halfway.X > 0 && halfway.Y == 0, "halfway " + halfway);

            // A further 0.6 s, 1.1 s in all, must find the particle gone, so the test expects its
            // lifetime to end between 0.5 and 1.1 s.
            Assert.Equal(Point.Zero, frame(0.6));
            // More frames pass before the next add. The new particle on the right must then get
            // the slot, which shows the expired one was released.
            for (int i = 0; i < 3; i++)
                frame(0.1);

            particles.AddParticle(right, Vector3.Zero);
            Point again = frame(0.5);
            Assert.True(again.X == 0 && again.Y > 0, "again " + again);
        });
    }

    [Fact]
    public void BloomSettingsShapeTheFinalImage()
    {
        OnDevice(game =>
        {
            GraphicsDevice device = game.GraphicsDevice;
            BloomComponent bloom = new BloomComponent(game);
            bloom.Initialize();

            // The centre pixel of a flat scene of (200, 50, 50) after bloom.
            Func<BloomSettings, Color> combined = settings =>
            {
                bloom.Settings = settings;
                // BeginDraw comes before the clear, so the cleared colour is the scene that Draw
                // then processes.
                bloom.BeginDraw();
                device.Clear(new Color(200, 50, 50));
                bloom.Draw(new GameTime());
                Color[] pixel = new Color[1];
                Viewport v = device.Viewport;
                device.GetBackBufferData(new Rectangle(v.Width / 2, v.Height / 2, 1, 1), pixel, 0, 1);
                return pixel[0];
            };

            // As the asserts show, the first number is the brightness threshold, the third weights
            // the glow, the fourth weights the scene and the last sets the scene's saturation.
            Color sceneOnly = combined(new BloomSettings("", 0.9f, 2, 0, 1, 1, 1));
            Color greyScene = combined(new BloomSettings("", 0.9f, 2, 0, 1, 1, 0));
            // Red 200 is 200/255 ≈ 0.78, below the 0.9 threshold, so no glow is extracted; with
            // the scene weighted 0, the pixel is near black. At threshold 0.1 the red passes and
            // glows.
            Color noneBright = combined(new BloomSettings("", 0.9f, 2, 1, 0, 1, 1));
            Color glowOnly = combined(new BloomSettings("", 0.1f, 2, 1, 0, 1, 1));

            Assert.InRange(sceneOnly.R, 190, 210);
            Assert.InRange(sceneOnly.G, 40, 60);
            Assert.InRange(greyScene.R - greyScene.G, -5, 5);
            Assert.InRange(noneBright.R, 0, 5);
            Assert.InRange(glowOnly.R, 20, 255);
        });
    }

    [Fact]
    public void EveryCavernHasAStartABeaconAndGhostsInOpenSpace()
    {
        OnDevice(game =>
        {
            // Caverns 1 to 10 each come as a marker image L_NN and a block image L_NNC, read into
            // arrays indexed like the level grid.
            for (int n = 1; n <= 10; n++)
            {
                Color[] markers = new Color[GameManager.maxLevelSize];
                Color[] blocks = new Color[GameManager.maxLevelSize];
                game.Content.Load<Texture2D>("levels/L_" + n.ToString("00")).GetData(markers);
                game.Content.Load<Texture2D>("levels/L_" + n.ToString("00") + "C").GetData(blocks);
                Func<int, bool> open = i => blocks[i].R == 0 && blocks[i].G == 0 && blocks[i].B == 0;

                int starts = 0, beacons = 0, ghosts = 0;
                for (int i = 0; i < markers.Length; i++)
                {
                    // Green 255 marks a start, and green 200 with blue 200 marks a beacon. Each
                    // must sit in an open cell whose cell 100 further on, in the next row, is
                    // solid.
                    if (markers[i].G == 255 || (markers[i].G == 200 && markers[i].B == 200))
                    {
                        Assert.True(open(i) && !open(i + 100), "cavern " + n + " cell " + i);
                        if (markers[i].G == 255) starts++; else beacons++;
                    }
                    // Blue 255 marks a ghost, which needs only an open cell. One pixel can pass
                    // both tests.
                    if (markers[i].B == 255)
                    {
                        Assert.True(open(i), "cavern " + n + " ghost cell " + i);
                        ghosts++;
                    }
                }
                Assert.Equal(1, starts);
                Assert.Equal(1, beacons);
                Assert.InRange(ghosts, 1, 25);
            }
        });
    }
}
