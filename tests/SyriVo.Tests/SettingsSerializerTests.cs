/*
 * Checks that SettingsSerializer round-trips a StrageSaveData through an XML file. One value is
 * set in each kind of field (flat arrays, a nested array, a bool and a TimeSpan) and must read
 * back equal. Loading a path that doesn't exist returns null.
 */
using System;
using System.IO;
using SyriVo;
using Xunit;

namespace SyriVo.Tests
{
    public class SettingsSerializerTests
    {
        [Fact]
        public void SaveDataSurvivesRoundTripWithPlayTime()
        {
            // A Guid name keeps test runs from sharing a file, and the finally block deletes the
            // file even when an assert fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            StrageSaveData data = new StrageSaveData();
            data.ClearedStage[2] = 5;
            data.HiScore[1] = 12345;
            data.BestTime[0][3] = 61.5f;
            data.IsKillerHint = false;
            data.TotalPlayTime = new TimeSpan(1, 2, 3);
            try
            {
                SettingsSerializer.SaveSaveData(file, data);
                StrageSaveData loaded = SettingsSerializer.LoadSaveData(file);

                Assert.Equal(5, loaded.ClearedStage[2]);
                Assert.Equal(12345, loaded.HiScore[1]);
                Assert.Equal(61.5f, loaded.BestTime[0][3]);
                Assert.False(loaded.IsKillerHint);
                Assert.Equal(new TimeSpan(1, 2, 3), loaded.TotalPlayTime);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingFileGivesNoSave()
        {
            // The fresh Guid name means no file exists at this path.
            Assert.Null(SettingsSerializer.LoadSaveData(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml")));
        }
    }
}
