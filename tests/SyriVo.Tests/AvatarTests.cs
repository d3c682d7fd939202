using System.IO;
using ActionGame;
using LaSys;
using Microsoft.Xna.Framework;
using Xunit;
using static LaSys.WindowSys;

namespace SyriVo.Tests
{
    public class AvatarTests
    {
        /// <summary>
        /// The player's avatar window saved as a save slot does, changed, then loaded by name as a
        /// costume is: the saved values come back, in the window and in a child window.
        /// </summary>
        [Fact]
        public void SavedAvatarLoadsBackItsValues()
        {
            GameHost.Run(() =>
            {
                GameHost.main_menu();
                Actor girl = Application.Scene.get_stored_actor("actor0");
                Window avatar = girl.ActorWindow.find_window("AvatarSystem");
                FloatObj alpha = (FloatObj)avatar.find_value("Alpha").m_value;
                Vector3Obj ambience = (Vector3Obj)avatar.find_value("CharAmbience").m_value;
                FloatObj face = (FloatObj)avatar.find_window("Face").find_value("SkJKaoDScaling").m_value;
                string file = "Content/" + girl.FolderName + "/savedata/avatar0035.avb";

                alpha.Value = 0.25f;
                ambience.Value = new Vector3(0.5f, 0.6f, 0.7f);
                face.Value = 1.5f;
                avatar.save_bin(file);
                try
                {
                    alpha.Value = 1;
                    ambience.Value = Vector3.One;
                    face.Value = 1;

                    girl.AvatarControl.load("avatar0035", false);

                    Assert.Equal(0.25f, alpha.Value);
                    Assert.Equal(new Vector3(0.5f, 0.6f, 0.7f), ambience.Value);
                    Assert.Equal(1.5f, face.Value);
                }
                finally
                {
                    File.Delete(file);
                }
            });
        }
    }
}
