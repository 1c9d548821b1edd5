using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DriveD;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DriveD.Tests
{
    /// <summary>
    /// Ties the classes marked [Collection("Game")] to one GameFixture for the whole run.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    // The one Game1 of the test run, created as Program.Main does, on one thread of its own:
    // MonoGame's GL calls stay on the thread that created the game, and every test body runs there.
    public sealed class GameFixture
    {
        /// <summary>
        /// Test bodies waiting for the game thread, run one at a time in order.
        /// </summary>
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        public GameFixture()
        {
            // four levels under src/, as the game's output folder, so that ../../../../Content/ is the art;
            // a folder of the tests' own, so that the rooms they save leave the user's alone
            Directory.SetCurrentDirectory(Play.Folder("Game"));
            // The loop never ends, since nothing completes the queue; as a background thread it
            // does not keep the test process alive.
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            // Runs on that thread, so the game and its GL context are made there.
            Run(Play.Start);
        }

        public void Run(Action body)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                // The error is kept and done is set in finally, so a failing body never leaves the
                // caller waiting.
                work.Add(() => { try { body(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); } });
                done.Wait();
            }
            // Rethrown on the test's thread with its first stack trace, so xUnit reports it there.
            error?.Throw();
        }
    }

    // What a user does, through the real window: keys and the mouse go through X (xdotool) and SDL,
    // and each frame is one turn of MonoGame's own loop: SDL's events, then Game.Tick (Update and Draw).
    static class Play
    {
        static object platform;
        static MethodInfo pumpEvents;

        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_ShowWindow(IntPtr window);

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_SetWindowInputFocus(IntPtr window);

        // the game's one player, which every room it loads takes in
        public static Player ThePlayer { get; private set; }

        public static string Folder(string name)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "DriveD.csproj"))) dir = Path.GetDirectoryName(dir);
            string folder = Path.Combine(dir, "src", "bin", "DesktopGL", "Tests", name);
            // Emptied at each start, so rooms saved by an earlier run are gone.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            return Directory.CreateDirectory(folder).FullName;
        }

        public static void Start()
        {
            Program.game = new Game1();
            // one Update and one Draw a frame, whatever the time between frames
            Program.game.IsFixedTimeStep = false;
            // The first frame runs Initialize, after which the player is in the scene.
            Program.game.RunOneFrame();
            ThePlayer = (Player)Program.game.GetObjectWithName("Player");
            // Both are non-public in MonoGame, so they are reached by reflection.
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Program.game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            // X sends input only to a shown window.
            SDL_ShowWindow(Program.game.Window.Handle);
            MouseTo(700, 400);
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                // Events first, so the Update in Tick sees this frame's input.
                pumpEvents.Invoke(platform, null);
                Program.game.Tick();
            }
        }

        // waits, without a frame, until SDL has seen what X was sent
        static void Until(Func<bool> seen)
        {
            var clock = Stopwatch.StartNew();
            while (!seen())
            {
                // After ten seconds the test fails.
                if (clock.Elapsed > TimeSpan.FromSeconds(10)) throw new TimeoutException("SDL did not see the input");
                Thread.Sleep(1);
                // Pumps events without a Tick, so input state moves on but the game does not.
                pumpEvents.Invoke(platform, null);
            }
        }

        public static string Xdotool(string arguments)
        {
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", arguments) { RedirectStandardOutput = true }))
            {
                // Output is read to its end before WaitForExit, so a full pipe cannot stall the
                // two processes.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output.Trim();
            }
        }

        static string XName(Keys k)
        {
            // X's key names: T gives "t", D7 gives "7", others the enum's name, as "Up" or
            // "Escape".
            if (k >= Keys.A && k <= Keys.Z) return k.ToString().ToLowerInvariant();
            if (k >= Keys.D0 && k <= Keys.D9) return ((int)(k - Keys.D0)).ToString();
            switch (k)
            {
                case Keys.Space: return "space";
                case Keys.Enter: return "Return";
                case Keys.Back: return "BackSpace";
                case Keys.RightAlt: return "Alt_R";
                case Keys.OemMinus: return "minus";
                default: return k.ToString();
            }
        }

        public static void KeyDown(Keys k)
        {
            // the keyboard's focus, which a game started by a test takes with it when it closes
            SDL_SetWindowInputFocus(Program.game.Window.Handle);
            Xdotool("keydown " + XName(k));
            // Waits until MonoGame's keyboard state shows the key.
            Until(() => Keyboard.GetState().IsKeyDown(k));
        }

        public static void KeyUp(Keys k)
        {
            Xdotool("keyup " + XName(k));
            Until(() => Keyboard.GetState().IsKeyUp(k));
        }

        /// <summary>
        /// One frame held and one released for each key, so the game sees each press and each
        /// release once.
        /// </summary>
        public static void Press(params Keys[] keys)
        {
            foreach (Keys k in keys)
            {
                KeyDown(k);
                Frame();
                KeyUp(k);
                Frame();
            }
        }

        public static void Hold(Keys k, int frames)
        {
            KeyDown(k);
            Frame(frames);
            KeyUp(k);
        }

        public static void MouseTo(int x, int y)
        {
            Mouse.SetPosition(x, y);
            Until(() => Mouse.GetState().Position == new Point(x, y));
        }

        public static void Button(bool down)
        {
            // Button 1 is the left button.
            Xdotool((down ? "mousedown" : "mouseup") + " 1");
            Until(() => (Mouse.GetState().LeftButton == ButtonState.Pressed) == down);
        }

        public static void Click(int x, int y)
        {
            MouseTo(x, y);
            Frame();
            Button(true);
            Frame();
            Button(false);
            Frame();
        }

        // the scene holds the player, the wand and what is given, as a state entered by its key would show it
        public static void Room(Game1.States state, params GameObject[] things)
        {
            // A copy, since Remove changes the scene being walked.
            foreach (GameObject go in Program.game.Scene.ToList())
                if (!(go is Player) && !(go is EditingWand)) Program.game.Remove(go);
            // Re-added when a load or a delete dropped him.
            if (!Program.game.Scene.Contains(ThePlayer)) Program.game.Add(ThePlayer);
            foreach (GameObject go in things) Program.game.Add(go);
            // Set directly, without the keys that enter the state.
            Program.game.CurrentState = state;
        }

        public static CollidableObject Wall(int x, int y, int width, int height) =>
            new CollidableObject(x, y, "Wall", "Wall", new List<Rectangle> { new Rectangle(x, y, width, height) });

        public static Enemy Enemy(int x, int y, int speed) =>
            new Enemy(x, y, "Enemy", "VirusMelee", new List<Rectangle> { new Rectangle(x, y, 60, 70) }, speed);

        public static void PlayerAt(int x, int y)
        {
            // Health and gun reset, so nothing carries over from an earlier test.
            ThePlayer.X = x;
            ThePlayer.Y = y;
            ThePlayer.health = 100;
            ThePlayer.arm.ChangeGun("Pistol");
        }

        public static List<T> All<T>() => Program.game.Scene.OfType<T>().ToList();

        // what the last frame drew
        public static Color[] Pixels(Rectangle area)
        {
            var data = new Color[area.Width * area.Height];
            Program.game.GraphicsDevice.GetBackBufferData(area, data, 0, data.Length);
            return data;
        }

        public static Color Pixel(int x, int y) => Pixels(new Rectangle(x, y, 1, 1))[0];

        // the game itself, started by its Program.Main in a process of its own: once its window shows,
        // a key is pressed in it; true if the game closed within the time given
        public static bool ClosesAfter(string key, string folder, int seconds)
        {
            // The path is quoted for spaces; a new empty folder of its own keeps the rooms this
            // game saves apart from the other tests.
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "DriveD.dll") + "\"") { WorkingDirectory = Folder(folder) };
            using (Process game = Process.Start(start))
            {
                // --sync waits until the window shows; the first one found is used.
                string window = Xdotool("search --sync --onlyvisible --pid " + game.Id).Split('\n')[0];
                Xdotool("windowfocus --sync " + window);
                Xdotool("keydown " + key);
                // Held 300 ms so the game's Updates see it down.
                Thread.Sleep(300);
                Xdotool("keyup " + key);
                bool closed = game.WaitForExit(seconds * 1000);
                // A game still running is killed, so no window stays behind.
                if (!closed) game.Kill();
                return closed;
            }
        }
    }
}
