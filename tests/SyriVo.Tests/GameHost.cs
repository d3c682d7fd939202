using System;
using System.Collections.Concurrent;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game and the engine keep their state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyriVo.Tests
{
    /// <summary>
    /// One SyriVo game for the tests that need the running program, on its own thread (the GL
    /// context belongs to the thread that made it). Run frames with frame(); the game starts
    /// at its title screen as Program starts it.
    /// </summary>
    public static class GameHost
    {
        static readonly BlockingCollection<Action> s_work = new BlockingCollection<Action>();
        static global::SyriVo.SyriVo s_game;
        /// <summary>
        /// MonoGame's queue of GPU work from other threads (the title's loaders); only Game.Run
        /// drains it, RunOneFrame does not.
        /// </summary>
        static readonly MethodInfo s_threadingRun = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        /// <summary>
        /// Game's own update and draw of one frame, given the game time to run it with: every
        /// frame after the first runs 1/60 s, however fast the machine runs it.
        /// </summary>
        static readonly MethodInfo s_doUpdate = typeof(Microsoft.Xna.Framework.Game).GetMethod("DoUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly MethodInfo s_doDraw = typeof(Microsoft.Xna.Framework.Game).GetMethod("DoDraw", BindingFlags.Instance | BindingFlags.NonPublic);
        static Microsoft.Xna.Framework.GameTime s_time;

        static GameHost()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in s_work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Runs body on the game thread, making the game first.
        /// </summary>
        public static void Run(Action body)
        {
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                s_work.Add(() =>
                {
                    try
                    {
                        if (s_game == null)
                        {
                            s_game = new global::SyriVo.SyriVo();
                        }
                        body();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            error?.Throw();
        }

        public static ScreenManager Screens
        {
            get { return s_game.Components.OfType<ScreenManager>().Single(); }
        }

        public static GameScreen Top
        {
            get { return Screens.GetScreens().Last(); }
        }

        public static void frame()
        {
            if (s_time == null)
            {
                // The first frame initializes the game and loads its content.
                s_game.RunOneFrame();
                s_time = new Microsoft.Xna.Framework.GameTime();
            }
            else
            {
                s_time.ElapsedGameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
                s_time.TotalGameTime += s_time.ElapsedGameTime;
                s_doUpdate.Invoke(s_game, new object[] { s_time });
                s_doDraw.Invoke(s_game, new object[] { s_time });
            }
            s_threadingRun.Invoke(null, null);
        }

        public static void frames_until(Func<bool> done, int maxFrames = 3000)
        {
            for (int i = 0; !done(); i++)
            {
                Assert.True(i < maxFrames, "the game did not get there in " + maxFrames + " frames");
                frame();
            }
        }

        /// <summary>
        /// Frames until the named screen is on top and in.
        /// </summary>
        public static GameScreen wait_for(string screenName)
        {
            frames_until(() => Top.GetType().Name == screenName && Top.ScreenState == ScreenState.Active);
            return Top;
        }

        /// <summary>
        /// The title menu with its entries, the first selected. Whatever a test left running is let
        /// finish its load, then the title is loaded again over it (as Quit does), until it is up.
        /// </summary>
        public static MenuScreen main_menu()
        {
            Assembly program = typeof(GameScreen).Assembly;
            PropertyInfo entries = typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic);
            frames_until(() =>
            {
                GameScreen[] screens = Screens.GetScreens();
                if (Top.GetType().Name == "MainMenuScreen")
                {
                    return Top.IsActive && Top.ScreenState == ScreenState.Active && ((ICollection)entries.GetValue(Top)).Count > 0;
                }
                if (!screens.Any(s => s.GetType().Name == "LoadingScreen"))
                {
                    GameScreen background = (GameScreen)Activator.CreateInstance(program.GetType("GameStateManagement.BackgroundScreen"));
                    GameScreen menu = (GameScreen)Activator.CreateInstance(program.GetType("GameStateManagement.MainMenuScreen"));
                    program.GetType("GameStateManagement.LoadingScreen").GetMethod("Load").Invoke(null, new object[] { Screens, false, null, new GameScreen[] { background, menu } });
                }
                return false;
            });
            MenuScreen main = (MenuScreen)Top;
            main.GetType().GetMethod("menu_entry").Invoke(main, null);
            return main;
        }

        /// <summary>
        /// Gives screen one frame of input with each key newly pressed, in turn.
        /// </summary>
        public static void press(GameScreen screen, params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                InputState input = new InputState();
                for (int i = 0; i < input.CurrentKeyboardStates.Length; i++)
                {
                    input.CurrentKeyboardStates[i] = new KeyboardState(key);
                }
                screen.HandleInput(input);
            }
        }
    }
}
