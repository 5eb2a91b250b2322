using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Library
{
    /// <summary>
    /// Shared helper of the Satin programs: command line parameters, the log and the usage text.
    /// </summary>
    public class G
    {
        private string program;
        private string logfile;

        /// <summary>
        /// program is the name shown in the header and the usage; the log is the file logfile in
        /// the folder path.
        /// </summary>
        public G(string program, string logfile, string path)
        {
            this.program = program;
            this.logfile = Path.Combine(path, logfile);
        }

        /// <summary>
        /// A row of parameters is {name, kind, default, description}. Rows of kind "o" (optional)
        /// start at their default, and each argument name=value sets the value of its row. "help"
        /// adds the key "help"; an argument that names no row or has an empty value adds "error".
        /// </summary>
        public static Dictionary<string, string> getParameters(string[] args, string[,] parameters)
        {
            Dictionary<string, string> arguments = new Dictionary<string, string>();
            for (int row = 0; row < parameters.GetLength(0); row++)
            {
                if (parameters[row, 1] == "o") arguments[parameters[row, 0]] = parameters[row, 2];
            }

            foreach (string arg in args)
            {
                if (arg == "help")
                {
                    arguments["help"] = "";
                    continue;
                }
                string[] value = arg.Split(new[] { '=' }, 2);
                if (value.Length < 2 || !isParameter(value[0], parameters))
                {
                    arguments["error"] = "unknown parameter " + arg;
                }
                else if (value[1] == "")
                {
                    arguments["error"] = "no value given in " + arg;
                }
                else arguments[value[0]] = value[1];
            }
            return arguments;
        }

        private static bool isParameter(string name, string[,] parameters)
        {
            for (int row = 0; row < parameters.GetLength(0); row++)
            {
                if (parameters[row, 0] == name) return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the message, after the date and time, to the log and writes it to the console.
        /// </summary>
        public void WriteLog(string message)
        {
            StreamWriter log = File.AppendText(logfile);
            log.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message);
            log.Close();
            Console.WriteLine(message);
        }

        public void write_header(string title, Dictionary<string, string> arguments)
        {
            WriteLog(program + " " + Assembly.GetEntryAssembly().GetName().Version.ToString());
            if (title != "") WriteLog(title);
            foreach (KeyValuePair<string, string> argument in arguments)
            {
                WriteLog(argument.Key + "=" + argument.Value);
            }
        }

        public void help(string[,] parameters)
        {
            WriteLog("Usage: " + program + " [name=value ...] | help");
            for (int row = 0; row < parameters.GetLength(0); row++)
            {
                WriteLog("  " + parameters[row, 0] + "=" + parameters[row, 2] + "  " + parameters[row, 3]);
            }
        }
    }
}
