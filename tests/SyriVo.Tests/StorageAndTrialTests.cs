/*
 * Covers trial gating on the title menu and reading save data back through a storage container.
 * The trial test reads the menu's non-public MenuEntries by reflection, clears Guide.IsTrialMode
 * and waits frames for the menu to rebuild. Its finally block restores trial mode and calls
 * menu_entry so later tests see the trial menu again. The storage test writes to a container
 * opened by title, reopens that title to read the file back, then deletes the container folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameStateManagement;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using SyriVo;
using Xunit;

namespace SyriVo.Tests
{
    public class StorageAndTrialTests
    {
        /// <summary>
        /// The title menu reads the trial answer: Save and Load locked and an Unlock entry; once
        /// the game is bought the menu is rebuilt without them.
        /// </summary>
        [Fact]
        public void TrialLocksSaveAndLoadUntilTheGameIsBought()
        {
            GameHost.Run(() =>
            {
                MenuScreen menu = GameHost.main_menu();
                PropertyInfo property = typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.Instance | BindingFlags.NonPublic);
                // The waits below poll this same list object, so they rely on the rebuild changing
                // the list in place.
                IList<MenuEntry> entries = (IList<MenuEntry>)property.GetValue(menu);

                Assert.False(entries.Single(e => e.Text == "Save").Selectable);
                Assert.False(entries.Single(e => e.Text == "Load").Selectable);
                Assert.Contains(entries, e => e.Text == "Unlock Full Game");

                Guide.IsTrialMode = false;
                try
                {
                    GameHost.frames_until(() => !entries.Any(e => e.Text == "Unlock Full Game"));
                    Assert.True(entries.Single(e => e.Text == "Save").Selectable);
                    Assert.True(entries.Single(e => e.Text == "Load").Selectable);
                }
                finally
                {
                    Guide.IsTrialMode = true;
                    // Calling menu_entry through reflection rebuilds the entries at once, without
                    // waiting frames.
                    menu.GetType().GetMethod("menu_entry").Invoke(menu, null);
                }
            });
        }

        [Fact]
        public void SaveWrittenThroughContainerIsReadBack()
        {
            // A unique title gives a new container folder that can be deleted afterwards.
            string title = "SyriVo.Tests." + Guid.NewGuid();
            StorageComponent storage = new StorageComponent();
            Assert.True(storage.ShowStorageDeviceSelector());
            StrageSaveData data = new StrageSaveData();
            data.HiScore[1] = 4321;
            string folder;
            using (StorageContainer container = storage.OpenContainer(title))
            {
                // The folder path is kept while the container is open, so the finally block can
                // delete it after the container is disposed.
                folder = container.Path;
                SettingsSerializer.SaveSaveData(StorageComponent.GetStoragePath(container, "SaveDataFile1.xml"), data);
            }
            try
            {
                // Reopening the same title checks that the file persists after the first container
                // is disposed.
                using (StorageContainer container = storage.OpenContainer(title))
                {
                    Assert.Equal(4321, SettingsSerializer.LoadSaveData(StorageComponent.GetStoragePath(container, "SaveDataFile1.xml")).HiScore[1]);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
