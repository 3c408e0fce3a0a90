using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using FishieVsNORSAZA;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FishieVsNORSAZA.Tests
{
    /// <summary>
    /// Runs Game1 as Program does, on one thread for every test (MonoGame ties itself to the first
    /// thread that uses it), with a component that steps a test's script once a frame. A script
    /// yields conditions; each one is polled every frame until it holds.
    /// </summary>
    static class GameHost
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static GameHost()
        {
            new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
        }

        public static void Play(Func<Game1, IEnumerable<Func<bool>>> script, int pads = 1, int maxSeconds = 60)
        {
            Exception failure = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    ResetStatics(typeof(Game1));
                    using (var game = new Game1())
                    {
                        var driver = new Driver(game, script(game), pads, maxSeconds);
                        game.Components.Add(driver);
                        game.Run();
                        failure = driver.Failure;
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
                done.Set();
            });
            done.Wait();
            if (failure != null)
                throw new Exception("The game run failed", failure);
        }

        /// <summary>The game keeps its state in static fields; a fresh start runs their initialisers.</summary>
        static void ResetStatics(Type type)
        {
            type.TypeInitializer?.Invoke(null, null);
            foreach (Type nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                if (!nested.ContainsGenericParameters)
                    ResetStatics(nested);
        }

        class Driver : GameComponent
        {
            readonly IEnumerator<Func<bool>> script;
            readonly int pads;
            readonly DateTime deadline;
            bool attached;
            public Exception Failure;

            public Driver(Game game, IEnumerable<Func<bool>> script, int pads, int maxSeconds) : base(game)
            {
                this.script = script.GetEnumerator();
                this.pads = pads;
                deadline = DateTime.Now.AddSeconds(maxSeconds);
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
                            Game.Exit();
                    }
                    if (DateTime.Now > deadline)
                        throw new TimeoutException("The script did not finish in time");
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
        public const int A = 0, B = 1, X = 2, LeftTriggerAxis = 4;
        static readonly List<IntPtr> joysticks = new List<IntPtr>();

        public static bool Attach(int count)
        {
            joysticks.Clear();
            for (int i = 0; i < count; i++)
                joysticks.Add(SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0)));
            return true;
        }

        /// <summary>A press the game sees for a frame or more, then the release.</summary>
        public static Func<bool> Tap(int pad, int button)
        {
            int frame = 0;
            return () =>
            {
                frame++;
                Button(pad, button, frame < 3);
                return frame >= 5;
            };
        }

        public static void Button(int pad, int button, bool down) => SDL_JoystickSetVirtualButton(joysticks[pad], button, (byte)(down ? 1 : 0));

        public static void Axis(int pad, int axis, short value) => SDL_JoystickSetVirtualAxis(joysticks[pad], axis, value);

        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
    }
}
