using System.IO;
using Xunit;

namespace satin_env.tests
{
    public class ProgramTests
    {
        /// <summary>
        /// The help output, and the tail of every error output, must equal this text character for
        /// character, so it has to change together with the program's usage text.
        /// </summary>
        private const string Usage = "Usage: satin-env [name=value ...] | help\n  output=.\\satin-env.txt  File to write\n  path=.\\  Path\n";

        [Fact]
        public void HelpPrintsTheUsageAndWritesNoReport()
        {
            using (SatinEnv env = new SatinEnv())
            {
                Assert.Equal(Usage, env.Run("help"));
                Assert.False(File.Exists(Path.Combine(env.Installation, "satin-env.txt")));
            }
        }

        [Theory]
        [InlineData("bogus=1")]
        [InlineData("output=")]
        public void ABadArgumentPrintsAnErrorAndTheUsage(string argument)
        {
            using (SatinEnv env = new SatinEnv())
            {
                string output = env.Run(argument);
                Assert.StartsWith("Error: ", output);
                // The offending argument must appear on the first line, ahead of the usage text.
                Assert.Contains(argument, output.Split('\n')[0]);
                Assert.EndsWith(Usage, output);
                Assert.False(File.Exists(Path.Combine(env.Installation, "satin-env.txt")));
            }
        }

        [Fact]
        public void OutputAndPathNameTheReportAndTheLog()
        {
            using (SatinEnv env = new SatinEnv())
            {
                string report = Path.Combine(env.Root, "report.txt");
                env.Run("output=" + report, "path=" + env.Config);
                Assert.StartsWith("machine name=", File.ReadAllText(report));
                // The log's first line names the program and its version, and then each argument
                // follows in the order given. Lines are matched by their ends because each carries
                // a prefix.
                string[] log = File.ReadAllLines(Path.Combine(env.Config, "env.txt"));
                Assert.EndsWith(" satin-env 1.0.0.0", log[0]);
                Assert.EndsWith(" output=" + report, log[1]);
                Assert.EndsWith(" path=" + env.Config, log[2]);
                // Both files go only where the arguments point, never to the installation folder.
                Assert.False(File.Exists(Path.Combine(env.Installation, "satin-env.txt")));
                Assert.False(File.Exists(Path.Combine(env.Installation, "env.txt")));
            }
        }
    }
}
