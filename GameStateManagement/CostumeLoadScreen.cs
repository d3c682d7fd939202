/*
 * Loads the saved game from storage, copies its values into the shared Application state, then
 * puts on each owned costume one update at a time before showing a completion box and leaving.
 * Update drives the work: while costumeStep is 0 it calls load_data, which reads the save file
 * and, on failure, opens a Guide message box. For disconnected-device errors that box calls
 * SelectDeviceUsing, which either sets m_storageSelect so the next Update opens the device
 * selector, or drops the storage and exits. m_storageAsking keeps Update from retrying the load
 * while that box is open. Draw shows the "Load Costumes" text, which gains one dot per step, over
 * a faded back buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using LaSys;
using SyriVo;
using ActionGame;


namespace GameStateManagement
{
    /// <summary>
    /// Screen that loads the saved data and applies the costumes.
    /// </summary>
    public class CostumeLoadScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Gains one "." per costume step, so Draw sizes both the text and its window from the
        /// current length.
        /// </summary>
        string message = "Load Costumes ";
        /// <summary>
        /// Stays zero until LoadContent fills it. Draw centres the text against it.
        /// </summary>
        Vector2 m_viewportSize = Vector2.Zero;
        /// <summary>
        /// Reused on every Draw. Its position and size are recomputed from the measured message.
        /// </summary>
        Rectangle m_backgroundRectangle = Rectangle.Empty;
        Texture2D gradientTexture;
        /// <summary>
        /// Draw overwrites the alpha with TransitionAlpha on every frame.
        /// </summary>
        Color m_color = Color.White;
        Sprite m_spWindow;
        /// <summary>
        /// 0 means the save is still to be loaded. Steps 0–13 each try one costume id (0–9 on the
        /// player, 10–13 on the boss actor). 14 finishes the loop. -1 makes the next active update
        /// exit.
        /// </summary>
        int costumeStep;
        /// <summary>
        /// The saved costume id. It is put back on the player after the loop, because each step
        /// changes the worn costume.
        /// </summary>
        int m_avatarID;
        bool m_isDisplayModeWide;
        /// <summary>
        /// Set by SelectDeviceUsing when the player picks "Yes". Update then runs the device
        /// selector.
        /// </summary>
        bool m_storageSelect;
        /// <summary>
        /// Set while the box offering a new storage device waits for SelectDeviceUsing; Update
        /// then leaves the storage and the screen to it.
        /// </summary>
        bool m_storageAsking;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CostumeLoadScreen() : base("CostumeLoad")
        {
            SetMenuEntryText();
            // The window frame drawn behind the text in Draw.
            m_spWindow = new Sprite("WINDOW");
        }



        void SetMenuEntryText()
        {
        }

        /// <summary>
        /// Load assets required for this screen.
        /// </summary>
        public override void LoadContent()
        {
            gradientTexture = LaGraphic.ContentManager.Load<Texture2D>("gradient");
            Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
            // Captured once here and used by Draw for centring.
            m_viewportSize = new Vector2(viewport.Width, viewport.Height);
        }


        /// <summary>
        /// セーブデータを読み込む
        /// </summary>
        public bool load_data()
        {
            // Returns true only when a save was read and copied in. Every failure shows a message
            // box and returns false.
            StorageComponent storage = Application.Storage;

            //---------------------------------セーブデータのロード
            StrageSaveData saveData = null;
            // The using block disposes the container even when LoadSaveData throws, before any
            // catch below runs.
            try
            {
                using (StorageContainer container = storage.OpenContainer("BeckyAdventure"))
                {
                    // ファイルパス
                    string saveFilePath = StorageComponent.GetStoragePath(container, "SaveDataFile1.xml");
                    // ファイルを読み込む
                    saveData = SettingsSerializer.LoadSaveData(saveFilePath);
                }
            }
            catch (System.IO.IOException)
            {
                // IOException and InvalidOperationException both lead to this "select another
                // device" box. The other exceptions only show their own message with an OK button.
                string message = "The storage device was disconnected. " +
                                    "You can continue without a device, but you will not be able to save. " +
                                    "Would you like to select a storage device?\n\n" +
                                    "If you only have one remaining storage device on the system, " +
                                    "the device will be selected automatically.";

                List<string> list = new List<string>();
                list.Add("Yes. Select new device.");
                list.Add("No. Continue without device.");

                // Set before the box opens. Update then neither retries the load nor exits while
                // the player decides. SelectDeviceUsing clears it.
                m_storageAsking = true;
                // Button 0, "Yes", is the default. SelectDeviceUsing receives the result when the
                // box closes.
                Guide.BeginShowMessageBox("Error", message, list, 0, MessageBoxIcon.Warning, SelectDeviceUsing, null);
                return false;
            }
            catch (ArgumentException e)
            {
                string message = e.Message;

                // This box has no callback and m_storageAsking stays false. Update therefore
                // releases the storage and closes the screen at once.
                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
                return false;
            }
            catch (InvalidOperationException)
            {
                string message = "The storage device was disconnected. " +
                                    "You can continue without a device, but you will not be able to save. " +
                                    "Would you like to select a storage device?\n\n" +
                                    "If you only have one remaining storage device on the system, " +
                                    "the device will be selected automatically.";

                List<string> list = new List<string>();
                list.Add("Yes. Select new device.");
                list.Add("No. Continue without device.");

                m_storageAsking = true;
                Guide.BeginShowMessageBox("Error", message, list, 0, MessageBoxIcon.Warning, SelectDeviceUsing, null);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                string message = e.Message;

                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
                return false;
            }
            catch (Exception e)
            {
                string message = e.Message;

                Guide.BeginShowMessageBox("Error", message, new string[] { "OK" }, 0, MessageBoxIcon.Warning, null, null);
                return false;
            }


            //-----------------------------データ変換

            if (saveData != null)
            {

                // セーブデータ各値の読み込み
                Array.Copy(saveData.CurrentStage, Application.m_currentStage, Math.Min(saveData.CurrentStage.Length, Application.m_currentStage.Length));
                // Each array is copied only up to the shorter of the saved and live lengths. For
                // example, a saved array of 12 entries into a live one of 10 copies 10. A longer
                // live array keeps its own values past the saved length.
                Array.Copy(saveData.ClearedStage, Application.m_clearedStage, Math.Min(saveData.ClearedStage.Length, Application.m_clearedStage.Length));
                Array.Copy(saveData.HiScore, Application.m_hiScore, Math.Min(saveData.HiScore.Length, Application.m_hiScore.Length));
                // Only the first StageMode.Count best-time rows (one per mode) are read. Rows
                // missing on either side are skipped.
                for (int j = 0; j < (int)StageMode.Count; j++)
                {
                    if (saveData.BestTime.Length > j && Application.m_bestTime.Length > j)
                    {
                        // Each row is copied up to the shorter of the two row lengths, as with the
                        // flat arrays above.
                        Array.Copy(saveData.BestTime[j], Application.m_bestTime[j], Math.Min(saveData.BestTime[j].Length, Application.m_bestTime[j].Length));
                    }
                }
                Array.Copy(saveData.ModeBestTime, Application.m_modeBestTime, Math.Min(saveData.ModeBestTime.Length, Application.m_modeBestTime.Length));
                // The owned-costume flags set here are what the costume loop in Update checks
                // before changing an avatar.
                Application.Scene.PlayerActor.HaveAvatar = saveData.HaveAvatar;
                Application.Scene.PlayerActor.HaveDokuro = saveData.HaveDokuro;
                Application.Scene.PlayerActor.AvatarID = saveData.AvatarID;
                Application.m_isKillerHint = saveData.IsKillerHint;
                Application.m_isHeartHint = saveData.IsHeartHint;

                // 編集パラメータの読み込み
                if (saveData.EditParams != null && Application.m_editParams.Length == saveData.EditParams.Length)
                {
                    // Edit parameters are copied only when the outer lengths match. Inside that,
                    // only rows that are non-null and of equal length are copied; any other row
                    // keeps its current values.
                    for (int a = 0; a < saveData.EditParams.Length; a++)
                    {
                        if (saveData.EditParams[a] != null && Application.m_editParams[a].Length == saveData.EditParams[a].Length)
                        {
                            for (int b = 0; b < saveData.EditParams[a].Length; b++)
                            {
                                Application.m_editParams[a][b] = saveData.EditParams[a][b];
                            }
                        }
                    }
                }

                // 特殊データの調整
                m_isDisplayModeWide = saveData.DisplayModeWide;

                // Kept for the last step of Update, which restores this costume on the player.
                m_avatarID = saveData.AvatarID;

                return true;
            }
            else
            {
                // A null save stops all sound and closes the screen here. Update then sees false
                // and also releases the storage.
                GameSound.StopAll();
                ExitScreen();

                return false;
            }
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the state of the background screen. Unlike most screens, this
        /// should not transition off even if it has been covered by another screen:
        /// it is supposed to be covered, after all! This overload forces the
        /// coveredByOtherScreen parameter to false in order to stop the base
        /// Update method wanting to transition off.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, false);


            // ストレージデバイス強制セレクター
            if (m_storageSelect)
            {
                // If the selector fails, the storage is disposed and set to null. The load that
                // follows then fails and the screen closes.
                if (Application.Storage != null)
                {
                    // A successful device choice closes the screen without loading.
                    if (Application.Storage.ShowStorageDeviceSelector())
                    {
                        m_storageSelect = false;
                        GameSound.StopAll();
                        ExitScreen();
                        return;
                    }

                    // デバイスがセレクト出来なかった場合
                    Application.Storage.Dispose();
                    Application.Storage = null;
                }
            }


            // Any update where the screen is not both focused and fully Active ends it. This
            // includes the update after the completion box takes focus.
            if (IsActive && ScreenState == GameStateManagement.ScreenState.Active)
            {
                if (costumeStep >= 0)
                {
                    // On the first pass only: load the save and refresh the boss costume. A failed
                    // load drops the storage and leaves the screen, unless it offered another
                    // storage device: then the screen waits for SelectDeviceUsing.
                    if (costumeStep == 0)
                    {
                        // Wait while the device-selection box is still open.
                        if (m_storageAsking)
                        {
                            return;
                        }
                        if (!load_data())
                        {
                            if (m_storageAsking)
                            {
                                return;
                            }
                            // Release the storage so that no later screen uses a device that just
                            // failed.
                            if (Application.Storage != null)
                            {
                                Application.Storage.Dispose();
                                Application.Storage = null;
                            }
                            GameSound.StopAll();
                            ExitScreen();
                            return;
                        }

                        // ボスのコスチュームも変更する
                        Application.reflesh_boss_costume();
                    }
                }
                else
                {
                    // Reached on the first active update after costumeStep was set to -1.
                    GameSound.StopAll();
                    ExitScreen();
                    return;
                }
                
                // Steps 0–9 apply to the player and steps 10–13 to the boss actor.
                int numCostume = 14;

                Actor avatarActor = Application.Scene.PlayerActor;

                if (costumeStep < numCostume)
                {
                    // アバターアクターを選ぶ
                    if (costumeStep >= 10)
                    {
                        // The step number is the costume id, so the boss tries ids 10 to 13
                        // against its own HaveAvatar flags.
                        int avatar_id = costumeStep;

                        // ボスのアバターへ
                        avatarActor = Application.Scene.get_stored_actor("boss0");
                        // If there is no "boss0" actor, or it lacks this costume, the change is
                        // skipped, but the step still advances.
                        if (avatarActor != null && avatar_id >= 0 && avatarActor.HaveAvatar[avatar_id])
                        {
                            avatarActor.change_avatar(avatar_id);
                        }
                    }
                    else
                    {
                        int avatar_id = costumeStep;

                        // 主のアバターへ
                        if (avatar_id >= 0 && avatarActor.HaveAvatar[avatar_id])
                        {
                            // A player costume is changed only when its HaveAvatar flag is set.
                            avatarActor.change_avatar(avatar_id);
                        }
                    }

                    // After all 14 steps the text ends with 14 dots.
                    message += ".";
                    // Only one costume is applied per update, so the dots show progress frame by
                    // frame.
                    costumeStep++;
                }
                else
                {
                    // avatarActor is the player here. A costumeStep of -1 makes the next active update
                    // exit.
                    avatarActor.change_avatar(m_avatarID);
                    // Once added, this box takes focus. The following update then reaches the exit
                    // branch.
                    MessageBoxScreen screen = new MessageBoxScreen("Load Completed.", false);


                    // アニメーションをセット
                    this.ScreenManager.AddScreen(screen, ControllingPlayer);
                    costumeStep = -1;
                }


                return;
            }
            else
            {
                GameSound.StopAll();
                ExitScreen();
                return;
            }
        }


        private void SelectDeviceUsing(IAsyncResult iaSR)
        {
            // 0 means "Yes". A null result, from a dismissed box, or 1 compares unequal to 0 and
            // takes the else branch.
            int? choice = Guide.EndShowMessageBox(iaSR);
            // Clearing this lets Update resume: it either runs the selector or sees the screen
            // exiting.
            m_storageAsking = false;
            if (choice == 0)
            {
                // The selector runs on the next Update, not inside this callback.
                m_storageSelect = true;
            }
            else
            {
                if (Application.Storage != null)
                {
                    Application.Storage.Dispose();
                    Application.Storage = null;
                }

                GameSound.StopAll();
                ExitScreen();
            }
        }


        /// <summary>
        /// Draws the message box..
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = LaGraphic.SpriteBatch;
            SpriteFont font = this.ScreenManager.Font;


            // Dims what is behind to two thirds of the transition alpha.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Measured at scale 1 but drawn at scale 2 below, so the size is doubled for layout.
            Vector2 sizeUnit = font.MeasureString(message);
            // For a 1280×720 viewport and text measuring 200×24, topLeft is ((1280-400)/2,
            // (720-48)/2) = (440, 336).
            Vector2 topLeft = (m_viewportSize - sizeUnit * 2) / 2.0f;
            // Padding
            m_backgroundRectangle.X = (int)topLeft.X - 32;
            // Continuing that example, the window is X 408, Y 320, W 464, H 80. That is 32 pixels
            // of padding left and right and 16 above and below.
            m_backgroundRectangle.Y = (int)topLeft.Y - 16;
            m_backgroundRectangle.Width = (int)sizeUnit.X * 2 + 64;
            m_backgroundRectangle.Height = (int)sizeUnit.Y * 2 + 32;

            // The window and the text fade in and out with the screen transition.
            m_color.A = TransitionAlpha;

            // Draw the background rectangle.
            batch.Begin();
            m_spWindow.color = m_color;
            m_spWindow.dest = m_backgroundRectangle;
            // Drawn in the same batch before the text, so the text appears on top.
            m_spWindow.draw(ref batch);
            batch.DrawString(font, message, topLeft, m_color, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
            
            batch.End();

            base.Draw(gameTime);
        }

        #endregion
    }
}
