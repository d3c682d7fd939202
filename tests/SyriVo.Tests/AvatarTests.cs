/*
 * Each test starts the game through GameHost.Run and main_menu, takes the stored actor "actor0"
 * and finds windows and values in its avatar window tree by name. Each test then changes those
 * values, saves them or presses a button handler, and asserts what comes back. Saved files are
 * deleted in finally blocks, and the parent bone and the added cluster are put back, so these
 * changes do not carry into later tests.
 */
using System;
using System.IO;
using System.Linq;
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
                // The load below is given only the bare name "avatar0035", so this path's folder
                // and name must match what load reads.
                string file = "Content/" + girl.FolderName + "/savedata/avatar0035.avb";

                alpha.Value = 0.25f;
                ambience.Value = new Vector3(0.5f, 0.6f, 0.7f);
                face.Value = 1.5f;
                avatar.save_bin(file);
                try
                {
                    // Different values are set before the load, so the asserts can only pass if
                    // load writes the saved values back.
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

        /// <summary>
        /// The avatar window's edges: a model variant she lacks gets an empty window, a preset whose
        /// model has no parent bone loads, and the default button brings back the default costume.
        /// </summary>
        [Fact]
        public void AvatarWindowTakesAMissingModelANoBoneParentAndTheDefaultButton()
        {
            GameHost.Run(() =>
            {
                GameHost.main_menu();
                Actor girl = Application.Scene.get_stored_actor("actor0");
                Window avatar = girl.ActorWindow.find_window("AvatarSystem");
                FloatObj alpha = (FloatObj)avatar.find_value("Alpha").m_value;
                Window missing = girl.AvatarControl.init_model_color_window("model/none", avatar, false);
                Assert.Empty(missing.Values);
                // Detaches the empty window from the avatar window, so the save below does not
                // include it.
                avatar.node -= missing;

                Value parent = parent_value(avatar);
                // The original bone is kept so the finally block can restore it after the
                // no-parent case.
                int bone = (int)parent.m_value;
                string file = "Content/" + girl.FolderName + "/savedata/avatar0034.avb";
                // -1 here is the no-parent case that the load must bring back unchanged.
                parent.modify_parent(-1);
                avatar.save_bin(file);
                try
                {
                    girl.AvatarControl.load("avatar0034", false);
                    Assert.Equal(-1, (int)parent.m_value);
                }
                finally
                {
                    File.Delete(file);
                    parent.modify_parent(bone);
                }

                alpha.Value = 0.25f;
                // Alpha is moved off its default first, so reading 1 afterward shows the default
                // button reset it.
                girl.AvatarControl.push_button_set_default_dark(null, EventArgs.Empty);
                Assert.Equal(1, alpha.Value);
            });
        }

        static Value parent_value(Window win)
        {
            // Searches depth first: a Parent value in this window wins, otherwise children are
            // searched in order and the first non-null result is returned. If no window holds one,
            // it returns null and the int cast of m_value throws.
            return win.Values.FirstOrDefault(v => v.Type == EValType.Parent) ?? win.Children.Select(parent_value).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// The body shell's cluster list: a new cluster set as cloth gets a cloth window bound to its
        /// cloth's own settings.
        /// </summary>
        [Fact]
        public void AClusterSetAsClothEditsItsClothSettings()
        {
            GameHost.Run(() =>
            {
                GameHost.main_menu();
                Actor girl = Application.Scene.get_stored_actor("actor0");
                Window clusters = girl.ActorWindow.find_window("AvatarSystem").find_window("Body").find_window("gai_girl_body").find_window("ClusterList");
                girl.ShellEditor.push_button_add_cluster(clusters.find_value("AddCluster"), EventArgs.Empty);
                // The test expects the added cluster to be the last child window of the list.
                Window cluster = clusters.Children.Last();
                try
                {
                    girl.ShellEditor.push_button_cloth_cluster(cluster.find_value("SetCloth"), EventArgs.Empty);

                    ShellCluster cloth = (ShellCluster)cluster.Tag;
                    // Assert.Same checks object identity, so the window edits the cloth's own
                    // influence object, not a copy.
                    Assert.Same(cloth.m_cloth.m_influence, cluster.find_window("Cloth").find_value("Influence").m_value);
                }
                finally
                {
                    // Removing the added cluster leaves the body shell's cluster list as it was
                    // before the test.
                    girl.ShellEditor.push_button_remove_cluster(cluster.find_value("Remove"), EventArgs.Empty);
                }
            });
        }
    }
}
