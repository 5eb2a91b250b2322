using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace satin_env.tests
{
    public class ReportTests
    {
        private const string StandardProfile = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\StandardProfile";

        /// <summary>
        /// The write time is set explicitly so a test can decide which log counts as the newest.
        /// </summary>
        private static void writeTeamViewerLog(SatinEnv env, string name, string text, DateTime written)
        {
            string folder = Path.Combine(env.Config, "Teamviewer");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name), text);
            File.SetLastWriteTime(Path.Combine(folder, name), written);
        }

        [Fact]
        public void TheReportHoldsEveryPartOfTheInstallation()
        {
            using (SatinEnv env = new SatinEnv())
            {
                writeTeamViewerLog(env, "Connections_incoming.log", "start\n&id=123456789&x=1\n", DateTime.Now);
                env.Terminal = "T01";
                env.Run();
                // The lines are joined with "\n" so that the multi-line expectations below check
                // that those lines appear together and in order.
                string report = string.Join("\n", env.Report());
                foreach (string line in new[] {
                    "operating system=Windows 7 Professional", "edition=Professional", "service pack=Service Pack 1",
                    "teamviewer=123456789", "terminal=T01", "interface service installed=false", @"ini file=.\programs\ss.ini",
                    "firewall=Stand-in Firewall", "firewall=windows", "port 3351=opened", "ip address=127.0.0.1",
                    @"satin folder=C:\satin\data\", "pervasive=installed", "bits=64", @"database source=C:\satin\data\",
                    "cm=1\ncm hotel=100\ncm id=A1\ncm=2\ncm hotel=200\ncm id=B2",
                    "dotnet version=4.7.1\ndotnet version#=471" })
                {
                    Assert.Contains(line, report);
                }
            }
        }

        [Fact]
        public void WithoutTheSatinIniTheReportEndsAtIniFileNotFound()
        {
            using (SatinEnv env = new SatinEnv())
            {
                File.Delete(Path.Combine(env.Installation, "programs", "ss.ini"));
                env.Run();
                List<string> report = env.Report();
                // Without ss.ini nothing follows this line. With no TeamViewer log and no terminal
                // set, the earlier entries fall back to their defaults.
                Assert.Equal("ini file=not found", report[report.Count - 1]);
                Assert.Contains("teamviewer=000000000", report);
                Assert.Contains("terminal=not defined", report);
                Assert.DoesNotContain(report, line => line.StartsWith("cm") || line.StartsWith("dotnet"));
            }
        }

        [Fact]
        public void ARelativeSatinFolderIsTheDatabaseSource()
        {
            using (SatinEnv env = new SatinEnv())
            {
                // A relative folder value is reported unchanged as the database source.
                File.WriteAllText(Path.Combine(env.Installation, "programs", "ss.ini"), "/[MAGIC_LOGICAL_NAMES]satin=data\n");
                env.Run();
                List<string> report = env.Report();
                Assert.Contains("database source=data", report);
                Assert.Contains("dotnet version=4.7.1", report);
            }
        }

        [Fact]
        public void ACashManagerWithoutGetidIsNotDefined()
        {
            using (SatinEnv env = new SatinEnv())
            {
                // This section has no getid entry, so the cash manager is reported as not defined
                // and no cm id line is written.
                File.WriteAllText(Path.Combine(env.Installation, "cm.ini"), "[cm1]\ncm=1\nhotel=100\n");
                env.Run();
                Assert.Contains("cm-config cm=not defined", env.Report());
                Assert.DoesNotContain("cm id=", string.Join("\n", env.Report()));
            }
        }

        [Fact]
        public void TheFirewallOffWritesNoWindowsFirewall()
        {
            using (SatinEnv env = new SatinEnv())
            {
                // With EnableFirewall at 0, both the windows firewall line and the port check are
                // left out.
                env.SetValues(StandardProfile, "<value name=\"EnableFirewall\" type=\"int\">0</value>");
                env.Run();
                List<string> report = env.Report();
                Assert.DoesNotContain("firewall=windows", report);
                Assert.DoesNotContain(report, line => line.StartsWith("port 3351"));
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("<value name=\"3351:TCP\" type=\"string\">3351:TCP:*:Disabled:Pervasive</value>")]
        public void Port3351AbsentOrDisabledIsClosed(string values)
        {
            using (SatinEnv env = new SatinEnv())
            {
                // An empty list and a Disabled entry must both report the port as closed.
                env.SetValues(StandardProfile + @"\GloballyOpenPorts\List", values);
                env.Run();
                Assert.Contains("port 3351=closed", env.Report());
            }
        }

        [Fact]
        public void PervasiveIsFoundInTheRegistryAndAmongTheProcesses()
        {
            using (SatinEnv env = new SatinEnv())
            {
                // Deleting this key's directory makes Pervasive count as not installed.
                Directory.Delete(env.Key(@"SOFTWARE\Wow6432Node\Pervasive Software"), true);
                env.Run();
                List<string> report = env.Report();
                Assert.Contains("pervasive=not installed", report);
                Assert.Contains("pervasive running=false", report);

                string engine = Path.Combine(env.Root, "w3dbsmgr");
                // A copy of sleep runs under the engine's process name. The 60 seconds keep it
                // alive through the run, and Kill in finally stops it even when an assertion
                // fails.
                File.Copy("/bin/sleep", engine);
                using (Process running = Process.Start(engine, "60"))
                {
                    try
                    {
                        env.Run();
                        Assert.Contains("pervasive running=true", env.Report());
                    }
                    finally
                    {
                        running.Kill();
                    }
                }
            }
        }

        [Fact]
        public void TheNewestTeamViewerLogGivesTheFirstNineDigitId()
        {
            using (SatinEnv env = new SatinEnv())
            {
                writeTeamViewerLog(env, "old.log", "start &id=111111111", DateTime.Now.AddDays(-1));
                // 12345 is too short and abcdefghi is not digits, so 987654321 is the first valid
                // id. The older log is never used.
                writeTeamViewerLog(env, "new.log", "start &id=12345 &id=abcdefghi &id=987654321", DateTime.Now);
                env.Run();
                Assert.Contains("teamviewer=987654321", env.Report());
            }
        }
    }
}
