using System.IO;
using Xunit;

namespace DrateFen.Tools.Tests
{
    public class MoSampleTests
    {
        [Fact]
        public void RegistersMastersRebootsOnResetAndEndsOnExit()
        {
            string data = Path.Combine(Path.GetTempPath(), "DrateFenTests", "data");
            var (output, exitCode) = Host.Run("MoSample.dll", $"-d \"{data}\" --log --debug", "reset", "exit");
            Assert.Equal(0, exitCode);
            foreach (string master in new[] { "Stage", "Unit", "Player", "Enemy", "Bullet", "Event" })
            {
                Assert.Contains($"{data}/master/{master}Master.json", output);
            }
            Assert.Contains("ReBoot Start\nFramework Stop\nServerFramework closed\n", output.Replace("\r", ""));
            Assert.Contains("Framework Start", output);
        }

        [Fact]
        public void RebootLogNeedsLogFlagAndEndOfInputEnds()
        {
            var (output, exitCode) = Host.Run("MoSample.dll", "--data data", "reset");
            Assert.Equal(0, exitCode);
            Assert.Contains("data/master/UnitMaster.json", output);
            Assert.Equal(2, output.Split("ServerFramework started").Length - 1);
            Assert.DoesNotContain("ReBoot Start", output);
        }
    }
}
