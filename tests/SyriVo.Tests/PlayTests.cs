using System;
using System.Reflection;
using ActionGame;
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    /// <summary>
    /// Play in easy stage 1 (a floor on row 0, bricks on row 3 from X 30 to 45, the pot at X 20,
    /// the dango at X 45, the star over the blocks at X 65), the player driven by replayed input
    /// as the demo drives it: four floats a frame, stick X, stick Y, A (Space), X (Z).
    /// </summary>
    public class PlayTests
    {
        const int Attack = 2, Jump = 3;

        static Actor play_easy_at(float x, float y)
        {
            GameHost.press(GameHost.main_menu(), Keys.Enter);
            GameHost.press(GameHost.wait_for("StageSelectMenuScreen"), Keys.Down, Keys.Enter);
            GameHost.wait_for("GameplayScreen");
            GameHost.frames_until(() => !Application.Scene.IsActiveSceneEvent);
            Actor player = Application.Scene.PlayerActor;
            player.Position = new Vector3(x, y, 0);
            return player;
        }

        /// <summary>
        /// Easy stage number stage, loaded as the game loads the next stage: a new GameplayScreen
        /// through the loading screen.
        /// </summary>
        static void play_easy_stage(int stage)
        {
            play_easy_at(5, 2.5f);
            Application.CurrentStage = stage;
            Assembly program = typeof(GameScreen).Assembly;
            GameScreen play = (GameScreen)Activator.CreateInstance(program.GetType("GameStateManagement.GameplayScreen"), StageMode.easy);
            program.GetType("GameStateManagement.LoadingScreen").GetMethod("Load").Invoke(null, new object[] { GameHost.Screens, true, PlayerIndex.One, new GameScreen[] { play } });
            GameHost.wait_for("GameplayScreen");
            GameHost.frames_until(() => !Application.Scene.IsActiveSceneEvent);
        }

        /// <summary>
        /// Gives the player input for count frames: the stick at stickX for the first stickFrames,
        /// and each (frame, button) pair held on that frame.
        /// </summary>
        static void play(Actor player, int count, float stickX, int stickFrames, params (int frame, int button)[] held)
        {
            float[] input = new float[4 * count];
            for (int i = 0; i < stickFrames; i++)
            {
                input[4 * i] = stickX;
            }
            foreach ((int frame, int button) in held)
            {
                input[4 * frame + button] = 1;
            }
            player.ReplayInput = input;
            for (int i = 0; i < count; i++)
            {
                GameHost.frame();
            }
        }

        [Fact]
        public void PlayerStandsOffACellCentreAndJumpsUnderABrickToBreakIt()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(31, 2.5f);
                Scene scene = Application.Scene;
                int score = scene.SCORE;

                play(player, 30, 0, 0);
                Assert.Equal(31, player.Position.X, 3);
                Assert.Equal(2.5f, player.Position.Y, 3);
                Assert.True(player.IsGround);

                play(player, 60, 0, 0, (0, Jump), (1, Jump));
                Assert.Equal(0, scene.StageMap.get(6, 3, 2));
                Assert.Equal(1, scene.StageMap.get(7, 3, 2));
                Assert.Equal(score + 5, scene.SCORE);
                Assert.Equal(2.5f, player.Position.Y, 3);
                Assert.True(player.IsGround);
            });
        }

        [Fact]
        public void WandHitsAndBeatsTheDango()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(37, 2.5f);
                Actor dango = Application.Scene.find_actor("dango0");
                // Held at its stage place, so the swing does not depend on its walk.
                dango.IsActionControl = false;
                dango.Velocity = Vector3.Zero;
                dango.Position = new Vector3(45, dango.Position.Y, dango.Position.Z);
                int beaten = Application.Scene.EnemyCount;

                play(player, 60, 1, 2, (20, Attack), (21, Attack));

                Assert.Equal(beaten + 1, Application.Scene.EnemyCount);
                Assert.NotEqual(2, dango.CurrentPosZ);
                Assert.True(player.HP > 0);
            });
        }

        [Fact]
        public void TouchingTheStarTakesItAndPutsHerInItsCostume()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(65, 13);
                player.AvatarID = 0;

                play(player, 10, 0, 0);

                Assert.False(Application.Scene.find_actor("star0").Visibility);
                Assert.True(Application.Scene.m_sceneEventGetStar.IsActive);
                GameHost.frames_until(() => !Application.Scene.m_sceneEventGetStar.IsActive, 300);
                Assert.Equal(1, player.AvatarID);
                Assert.Equal(-1, player.ModifyAvatarID);
            });
        }

        /// <summary>
        /// A red heart (as a broken pot drops it) makes her Red; an enemy's hit then turns her back
        /// to the costume she had, and she keeps her life.
        /// </summary>
        [Fact]
        public void ARedHeartMakesHerRedAndAnEnemysHitTurnsHerBack()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(37, 2.5f);
                Scene scene = Application.Scene;
                int costume = player.AvatarID, lives = scene.NumBecky;
                scene.find_actor("redheart0").ActionControl.appear(player.Position + Vector3.Up * 5, Vector3.Zero);

                GameHost.frames_until(() => player.AvatarID == 8, 300);
                // The heart's hint, shown the first time, waits for a button.
                GameHost.frames_until(() =>
                {
                    if (GameHost.Top.GetType().Name == "MessageBoxScreen" && GameHost.Top.ScreenState == ScreenState.Active)
                    {
                        GameHost.press(GameHost.Top, Keys.Enter);
                    }
                    return !scene.IsActiveSceneEvent;
                }, 300);
                Actor dango = scene.find_actor("dango0");
                dango.Position = new Vector3(41, dango.Position.Y, dango.Position.Z);
                GameHost.frames_until(() => scene.m_sceneEventRedDead.IsActive, 300);
                Assert.Equal(8, player.AvatarID);
                GameHost.frames_until(() => !scene.m_sceneEventRedDead.IsActive, 300);
                play(player, 60, 0, 0);

                Assert.Equal(costume, player.AvatarID);
                Assert.True(player.HP > 0);
                Assert.Equal(lives, scene.NumBecky);
                Assert.False(scene.m_sceneEventDead.IsActive);
            });
        }

        /// <summary>
        /// A score that crosses 20,000 makes the next broken pot drop the stage's hidden one-up
        /// (with no heart to drop instead); taking it adds a life.
        /// </summary>
        [Fact]
        public void AScoreOf20000MakesTheNextPotDropAOneUpThatAddsALife()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(14, 2.5f);
                Scene scene = Application.Scene;
                Actor oneUp = scene.find_actor("oneup0");
                scene.RatioHeart = 0;
                scene.score = 19990;
                scene.add_score(20);
                int lives = scene.NumBecky;

                // The swing's placeholder motion runs 100 frames.
                play(player, 130, 1, 2, (20, Attack), (21, Attack));
                Assert.False(scene.find_actor("pot0").Visibility);
                Assert.True(oneUp.Visibility);
                Assert.False(scene.Next1UpItem);

                play(player, 30, 1, 30);
                GameHost.frames_until(() => !oneUp.Visibility && !scene.m_sceneEventGetOneUp.IsActive, 300);
                Assert.Equal(lives + 1, scene.NumBecky);
            });
        }

        /// <summary>
        /// Stage 7, where the pot hides the key: touching the bone freezes the stage, breaks the
        /// pot and flies the key to the gate, which opens; then the stage moves again.
        /// </summary>
        [Fact]
        public void TouchingTheBoneShowsTheHiddenKeyAndOpensTheGate()
        {
            GameHost.Run(() =>
            {
                play_easy_stage(7);
                Scene scene = Application.Scene;
                Actor key = scene.find_actor("key0");
                Assert.False(key.Visibility);
                Actor player = scene.PlayerActor;
                player.Position = new Vector3(70, 2.5f, 0);

                GameHost.frames_until(() => scene.m_sceneEventGetSkull.IsActive, 10);
                GameHost.frames_until(() => key.Visibility && key.Position.X > 40, 120);
                Assert.False(scene.find_actor("pot0").Visibility);
                Assert.True(scene.m_sceneEventGetSkull.IsFocusKey);
                Assert.Equal(0, player.TimeSpeed);
                GameHost.frames_until(() => !scene.m_sceneEventGetSkull.IsActive, 600);

                Assert.True(scene.find_actor("tobira0").ActionControl.isAttack());
                Assert.False(key.Visibility);
                play(player, 20, 1, 20);
                Assert.True(player.Position.X > 73);
            });
        }

        /// <summary>
        /// Stage 3, where the key shows from the start: the bone opens the gate at once, takes the
        /// key away, and gives the camera back to her.
        /// </summary>
        [Fact]
        public void TouchingTheBoneWithTheKeyShowingOpensTheGateAtOnce()
        {
            GameHost.Run(() =>
            {
                play_easy_stage(3);
                Scene scene = Application.Scene;
                Actor player = scene.PlayerActor;
                player.Position = new Vector3(70, 2.5f, 0);

                GameHost.frames_until(() => scene.m_sceneEventGetSkull.IsActive, 10);
                GameHost.frame();
                Assert.True(scene.find_actor("tobira0").ActionControl.isAttack());
                Assert.False(scene.find_actor("key0").Visibility);
                GameHost.frames_until(() => !scene.m_sceneEventGetSkull.IsActive, 120);
                GameHost.frames_until(() => Math.Abs(scene.ActiveCamera.Interest.X - player.Center.X) < 5, 120);
            });
        }

        /// <summary>
        /// Stage 3, past the bone: running right into the key takes it, and it flies to the gate,
        /// which opens.
        /// </summary>
        [Fact]
        public void RunningIntoTheKeyTakesItAndOpensTheGate()
        {
            GameHost.Run(() =>
            {
                play_easy_stage(3);
                Scene scene = Application.Scene;
                Actor player = scene.PlayerActor;
                player.Position = new Vector3(90, 2.5f, 0);

                play(player, 30, 1, 30);
                Assert.True(scene.m_sceneEventGetKey.IsActive);
                GameHost.frames_until(() => !scene.m_sceneEventGetKey.IsActive, 600);
                Assert.True(scene.find_actor("tobira0").ActionControl.isAttack());
                Assert.False(scene.find_actor("key0").Visibility);
            });
        }

        /// <summary>
        /// A block the wand sends flying sideways: falling onto it, she stands on its top and is
        /// carried along.
        /// </summary>
        [Fact]
        public void SheLandsOnABlockFlyingSidewaysAndIsCarried()
        {
            GameHost.Run(() =>
            {
                Actor player = play_easy_at(10, 13);
                Application.Scene.add_missile(player, new Vector3(10, 10, player.Position.Z), Vector3.Right * 50, 2.5f, false, MissileBlock.CollisionType.Holizontal);

                play(player, 10, 0, 0);

                Assert.True(player.IsGround);
                Assert.Equal(12.5f, player.Position.Y, 1);
                Assert.True(player.Position.X > 15);
            });
        }

        /// <summary>
        /// Stage 3: the rock comes to rest on the end of the bricks of row 3 and stands in the map
        /// as blocks (columns 9 and 10); jumping up beside those blocks, under the rock's own
        /// outline, she lives.
        /// </summary>
        [Fact]
        public void JumpingUpUnderARockAtRestLeavesHerAlive()
        {
            GameHost.Run(() =>
            {
                play_easy_stage(3);
                Scene scene = Application.Scene;
                Actor kiba = scene.find_actor("kiba0");
                kiba.IsActionControl = false;
                kiba.Position = new Vector3(90, kiba.Position.Y, kiba.Position.Z);
                Actor rock = scene.find_actor("rock0");
                rock.Position = new Vector3(49, 25, rock.Position.Z);
                GameHost.frames_until(() => rock.Position.Y < 25 && !rock.IsActorCollisionEnable, 120);
                Actor player = scene.PlayerActor;
                player.Position = new Vector3(55, 2.5f, player.Position.Z);

                play(player, 60, 0, 0, (0, Jump), (1, Jump));

                Assert.Equal((int)LaSys.EMapColor.Block, scene.StageMap.get(10, 3, 2));
                Assert.True(player.HP > 0);
                Assert.False(scene.m_sceneEventDead.IsActive);
            });
        }

        /// <summary>
        /// Stage 7's ball and a second one, both launched, meet: the one that has bounced off more
        /// side walls wins, whether its roll or their push finds the meeting.
        /// </summary>
        [Fact]
        public void OfTwoBallsThatMeetTheOneWithMoreBouncesWins()
        {
            GameHost.Run(() =>
            {
                play_easy_stage(7);
                Scene scene = Application.Scene;
                Actor strong = scene.find_actor("boru1");
                Actor weak = scene.get_stored_actor("boru0");
                weak.ActionTables["Local"] = strong.ActionTables["Local"];
                weak.ActionControl = new ActionControlBoru();
                weak.ActionControl.init(weak);
                scene.Actors.Add(weak);
                FieldInfo bounces = typeof(ActionControlBoru).GetField("m_boundCoundH", BindingFlags.Instance | BindingFlags.NonPublic);

                foreach (bool push in new[] { false, true })
                {
                    strong.ActionControl.appear(new Vector3(40, 20, 0), Vector3.Right);
                    weak.ActionControl.appear(new Vector3(43, 20, 0), Vector3.Left);
                    strong.ActionControl.update_action(0, 0, 3);
                    weak.ActionControl.update_action(0, 0, 3);
                    bounces.SetValue(strong.ActionControl, 2);

                    if (push)
                    {
                        weak.ActionControl.osiai(strong, new Plane(Vector3.Right, 0), 0, 0);
                    }
                    else
                    {
                        ((ActionControlBoru)weak.ActionControl).update_collide();
                    }

                    Assert.Equal(2, strong.CurrentPosZ);
                    Assert.Equal(1, weak.CurrentPosZ);
                }
            });
        }

        /// <summary>
        /// Stage 1: the dango walks its floor, the toge puts its spikes out and the stage clock
        /// (the chaser's) counts. Stage 3: the iwao walks and the kiba spits its ball. Stage 7:
        /// the tgee's spikes run along its row.
        /// </summary>
        [Fact]
        public void EnemiesActInTheirStages()
        {
            GameHost.Run(() =>
            {
                Scene scene = Application.Scene;
                play_easy_at(5, 2.5f);
                Actor dango = scene.find_actor("dango0");
                ActionControlSame clock = (ActionControlSame)scene.find_actor("same0").ActionControl;
                float dangoX = dango.Position.X, time = clock.Time;
                GameHost.frames_until(() => Math.Abs(dango.Position.X - dangoX) > 5, 120);
                Assert.Equal(2.4f, dango.Position.Y, 1);
                GameHost.frames_until(() => scene.find_actor("toge1").ActionControl.isAttack(), 300);
                Assert.True(clock.Time > time + 1);
                Assert.True(clock.LeftTime < clock.TimeLimit - 1);

                play_easy_stage(3);
                Actor iwao = scene.find_actor("iwao1");
                float iwaoX = iwao.Position.X;
                GameHost.frames_until(() => scene.find_actor("feito3").Visibility, 300);
                Assert.NotEqual(iwaoX, iwao.Position.X);

                play_easy_stage(7);
                GameHost.frames_until(() => scene.find_actor("tgee0").ActionControl.isAttack(), 300);
            });
        }

        /// <summary>
        /// Falling out of the stage with the last life: game over, then the title, from which a
        /// new game plays again.
        /// </summary>
        [Fact]
        public void LosingTheLastLifeLeadsToGameOverAndBackToTheTitle()
        {
            GameHost.Run(() =>
            {
                play_easy_at(5, -20);
                Application.Scene.NumBecky = 1;

                GameHost.wait_for("GameOverMenuScreen");
                GameHost.wait_for("MainMenuScreen");
                Actor player = play_easy_at(5, 2.5f);
                play(player, 20, 1, 20);
                Assert.True(player.Position.X > 8);
            });
        }
    }
}
