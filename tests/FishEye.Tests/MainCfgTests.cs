/*
 * Tests that calling Init again rereads the settings file beside the assembly, skipping #
 * comments, allowing spaces around =, and converting values to internal units.
 */
using System;
using System.IO;
using Alviria.Revit.FishEye;
using Xunit;

namespace FishEye.Tests
{
    public class MainCfgTests
    {
        [Fact]
        public void InitReadsTheSettingsFileAgainInInternalUnits()
        {
            string settings = Path.Combine(TestHost.AssemblyFolder, "FishEye.settings");
            string shipped = File.ReadAllText(settings);
            try
            {
                File.WriteAllText(settings, "# comment=1\nShotpointOffset = 304.8\nFaceAngle=90\n");
                MainCfg.Instance.Init();

                // 304.8 millimetres is 1 foot, and 90 degrees is pi/2 radians.
                Assert.Equal(1.0, MainCfg.Instance.ShotpointOffset, 9);
                Assert.Equal(Math.PI / 2, MainCfg.Instance.FaceAngle, 9);
                Assert.True(Directory.Exists(MainCfg.Instance.LogFolder));
            }
            finally
            {
                // Restores the shipped file and reloads it so later tests see the usual settings.
                File.WriteAllText(settings, shipped);
                MainCfg.Instance.Init();
            }
        }
    }
}
