using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace satin_env.tests
{
    /// <summary>
    /// A temporary Satin installation (a copy of stubs/satin), registry (a copy of stubs/registry)
    /// and user folder, in which the built satin-env.exe is started under Mono as a user starts it.
    /// </summary>
    public class SatinEnv : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "satin-env-" + Guid.NewGuid().ToString("N"));
        public string Installation { get { return Path.Combine(Root, "satin"); } }
        public string Registry { get { return Path.Combine(Root, "registry"); } }
        public string Config { get { return Path.Combine(Root, "config"); } }
        public string Terminal;

        public SatinEnv()
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(stubs, "stubs"))) stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
            copy(Path.Combine(stubs, "stubs", "satin"), Installation);
            copy(Path.Combine(stubs, "stubs", "registry"), Registry);
            Directory.CreateDirectory(Config);
        }

        private static void copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from)) copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        /// <summary>The folder of a key under HKEY_LOCAL_MACHINE, in Mono's file-backed registry.</summary>
        public string Key(string path)
        {
            return Path.Combine(Registry, "LocalMachine", path.ToLower().Replace('\\', '/'));
        }

        public void SetValues(string path, string values)
        {
            Directory.CreateDirectory(Key(path));
            File.WriteAllText(Path.Combine(Key(path), "values.xml"), "<values>" + values + "</values>");
        }

        /// <summary>Starts satin-env.exe in the installation folder and returns what it printed.</summary>
        public string Run(params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "satin-env.exe") + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = Installation;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Registry;
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = Config;
            start.EnvironmentVariables.Remove("terminal");
            if (Terminal != null) start.EnvironmentVariables["terminal"] = Terminal;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The lines of the report satin-env.txt in the installation folder.</summary>
        public List<string> Report()
        {
            return new List<string>(File.ReadAllLines(Path.Combine(Installation, "satin-env.txt")));
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
