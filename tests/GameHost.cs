using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FishieVsNORSAZA.Tests
{
    /// <summary>
    /// Runs Game1 as Program does, in a process of its own so that the game's static state is that
    /// of a fresh start, with a component that steps a test's script once a frame. A script yields
    /// conditions; each one is polled every frame until it holds.
    /// </summary>
    static class GameHost
    {
        /// <summary>The storage folder of the game's run: a new, empty one for every run.</summary>
        public static string SaveFolder => Path.Combine(Environment.GetEnvironmentVariable("XDG_DATA_HOME"), "FSTMSaveData");

        /// <summary>Runs the script in a new game process; returns whether it ran to its end before the game exited, and what the game wrote.</summary>
        public static (bool finished, string output) Play(Func<IEnumerable<Func<bool>>> script, int pads = 1, int maxSeconds = 60)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in new[] { typeof(GameHost).Assembly.Location, script.Method.DeclaringType.AssemblyQualifiedName, script.Method.Name, pads.ToString() })
                start.ArgumentList.Add(arg);
            start.Environment["XDG_DATA_HOME"] = Directory.CreateTempSubdirectory("fishie").FullName;
            using (Process game = Process.Start(start))
            {
                var output = game.StandardOutput.ReadToEndAsync();
                var error = game.StandardError.ReadToEndAsync();
                if (!game.WaitForExit(maxSeconds * 1000))
                {
                    game.Kill();
                    throw new TimeoutException("The game did not finish in time: " + error.Result);
                }
                if (game.ExitCode > 1)
                    throw new Exception("The game run failed: " + error.Result);
                return (game.ExitCode == 0, output.Result);
            }
        }

        /// <summary>The game process: exits 0 when the script ran to its end, 1 when the game exited first.</summary>
        public static int Main(string[] args)
        {
            MethodInfo method = Type.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var script = (IEnumerable<Func<bool>>)method.Invoke(null, null);
            using (var game = new Game1())
            {
                var driver = new Driver(game, script, int.Parse(args[2]));
                game.Components.Add(driver);
                game.Run();
                if (driver.Failure != null)
                {
                    Console.Error.WriteLine(driver.Failure);
                    return 2;
                }
                return driver.Finished ? 0 : 1;
            }
        }

        class Driver : GameComponent
        {
            readonly IEnumerator<Func<bool>> script;
            readonly int pads;
            bool attached;
            public Exception Failure;
            public bool Finished;

            public Driver(Game game, IEnumerable<Func<bool>> script, int pads) : base(game)
            {
                this.script = script.GetEnumerator();
                this.pads = pads;
            }

            public override void Update(GameTime gameTime)
            {
                try
                {
                    if (!attached)
                        attached = Pad.Attach(pads);
                    else if (script.Current == null || script.Current())
                    {
                        if (!script.MoveNext())
                        {
                            Finished = true;
                            Game.Exit();
                        }
                    }
                }
                catch (Exception e)
                {
                    Failure = e;
                    Game.Exit();
                }
            }
        }
    }

    /// <summary>Virtual SDL game controllers, in the SDL library that MonoGame loads.</summary>
    static class Pad
    {
        public const int A = 0, B = 1;
        static readonly List<IntPtr> joysticks = new List<IntPtr>();

        public static bool Attach(int count)
        {
            // SDL lists the newest virtual device first, and MonoGame numbers the pads in that order.
            for (int i = 0; i < count; i++)
                joysticks.Insert(0, SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0)));
            return true;
        }

        public static Func<bool> Tap(int pad, int button) => Press(down => SDL_JoystickSetVirtualButton(joysticks[pad], button, (byte)(down ? 1 : 0)));

        public static Func<bool> PullLeftTrigger(int pad) => Press(down => SDL_JoystickSetVirtualAxis(joysticks[pad], 4, (short)(down ? 32767 : 0)));

        /// <summary>
        /// A press, then the release. The game reads the pads once a tick, and a slow tick runs
        /// several updates, so each lasts a tenth of a second rather than some updates.
        /// </summary>
        static Func<bool> Press(Action<bool> set)
        {
            DateTime start = DateTime.MinValue;
            return () =>
            {
                if (start == DateTime.MinValue)
                    start = DateTime.Now;
                double seconds = (DateTime.Now - start).TotalSeconds;
                set(seconds < 0.1);
                return seconds >= 0.2;
            };
        }

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    }
}
