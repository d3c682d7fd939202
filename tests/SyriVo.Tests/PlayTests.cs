using System.IO;
using ActionGame;
using GameStateManagement;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace SyriVo.Tests
{
    public class PlayTests
    {
        static void log(string s) { File.AppendAllText("/tmp/hP/diag.txt", s + "\n"); }

        [Fact]
        public void Diag()
        {
            GameHost.Run(() =>
            {
                GameHost.press(GameHost.main_menu(), Keys.Enter);
                GameHost.press(GameHost.wait_for("StageSelectMenuScreen"), Keys.Down, Keys.Enter);
                GameHost.wait_for("GameplayScreen");
                Scene scene = Application.Scene;
                Actor p = scene.PlayerActor;
                foreach (Actor a in scene.Actors) log(a.Name + " " + a.Position + " z" + a.CurrentPosZ + " " + a.ActionControl?.GetType().Name + " " + a.ColiType);
                int f = 0;
                GameHost.frames_until(() => { log("s" + f + " " + p.Position + " g" + p.IsGround + " " + p.ActiveAction?.Name + " ev" + scene.IsActiveSceneEvent + " sp" + scene.SceneSpeed); return ++f > 400 || !scene.IsActiveSceneEvent; });
                string[] names = { "dango0", "heart0", "pot0" };
                System.Action<string, int> run = (tag, n) => { f = 0; GameHost.frames_until(() => {
                    string s = tag + f + " " + p.Position + " g" + p.IsGround + " " + p.ActiveAction?.Name + " hp" + p.HP + " sc" + scene.SCORE + " bricks" + scene.StageMap.get(6,3,2)+scene.StageMap.get(7,3,2)+scene.StageMap.get(8,3,2);
                    foreach (string nm in names) { Actor a = scene.find_actor(nm); s += " | " + nm + (a == null ? " NULL" : " " + a.Position + " " + a.ActiveAction?.Name + (a.IsExist ? "" : " GONE") + (a.Visibility ? "" : " INVIS")); }
                    log(s); return ++f > n; }); };
                float[] r = new float[4 * 600];
                p.Position = new Microsoft.Xna.Framework.Vector3(36, 2.5f, 0);
                r[4 * 10 + 2] = 1; r[4 * 11 + 2] = 1;
                p.ReplayInput = r;
                run("A", 80);
                r = new float[4 * 600];
                p.Position = new Microsoft.Xna.Framework.Vector3(31, 2.5f, 0);
                r[4 * 5 + 3] = 1; r[4 * 6 + 3] = 1;
                p.ReplayInput = r;
                run("B", 60);
                r = new float[4 * 600];
                p.Position = new Microsoft.Xna.Framework.Vector3(22, 2.5f, 0);
                for (int i = 5; i < 40; i++) r[4 * i] = 1;
                p.ReplayInput = r;
                run("C", 60);
            });
        }
    }
}
