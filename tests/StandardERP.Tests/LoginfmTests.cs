using Xunit;

namespace StandardERP.Tests
{
    public class LoginfmTests
    {
        [Fact]
        public void StartReadsServerSettingsIntoTheBoxes()
        {
            using (var run = new ErpRun())
            {
                var result = run.Start("show", "close");
                Assert.Contains("serverTxt=" + run.Server + "\n", result.Item1);
                Assert.Contains("dbtxt=STANDARDERP\n", result.Item1);
                Assert.Contains("passtxt=secret\n", result.Item1);
                Assert.Contains("main returned", result.Item1);
            }
        }
    }
}
