/*
 * Collects facts about the local machine and writes them as key=value lines to a report file,
 * while G (built from the "path" argument) keeps a parallel log through WriteLog. Main is the only
 * entry point. It parses arguments, then either prints help or opens the shared outfile and fills
 * it section by section from OSInfo, services, processes, the registry, network interfaces, ss.ini
 * and cm.ini. The static fields g, outfile and btrieve_errors are shared state, so g must exist
 * before any WriteLog call and outfile before any helper that writes to it. The other helpers
 * start processes, edit or read ss.ini, probe services or ping hosts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using satin_startup;
using Library;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.ServiceProcess;
using System.Net.NetworkInformation;
using System.Net;

namespace satin_env
{
    /// <summary>
    /// Bare WinForms form: its only setup is a components container, an autoscale mode and a title.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// Created by InitializeComponent and released by Dispose; stays null if
        /// InitializeComponent never ran.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the container only on an explicit dispose (disposing true), then lets Form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases, scales by font and sets the title
        /// text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "Form1";
        }
    }
    static class Program
    {

        /// <summary>
        /// Maps exit codes from BTRAccess to readable text for CheckSatin. It stays null until
        /// loadBTrieveErrors has run, so CheckSatin needs that call first whenever the exit code is
        /// non-zero.
        /// </summary>
        private static Dictionary<int, string> btrieve_errors;

        #region Present in all Satin Executable
        /// <summary>
        /// Each row holds a long name, a letter, a default value and a description for
        /// G.getParameters and g.help; Main indexes the parsed arguments by the first-column names
        /// "output" and "path".
        /// </summary>
        static string[,] parameters = { {"output","o",@".\satin-env.txt","File to write" },
                                        {"path", "o",@".\","Path" } };

        /// <summary>
        /// Report writer shared by Main, myNetworkingDetails and msgbox. Main opens it in the
        /// report branch, so those helpers only work after that point.
        /// </summary>
        public static StreamWriter outfile;
        /// <summary>
        /// Set at the start of Main; WriteLog forwards to it, so logging before that assignment
        /// would dereference null.
        /// </summary>
        private static G g;
        /// <summary>
        /// The "help" and "error" keys choose the branch. Only the last branch writes the report,
        /// and it ends early after the engine section when ss.ini yields no satin folder.
        /// </summary>
        private static void Main(string[] args)
        {
            Dictionary<string, string> arguments;
            // The result drives every later step: its "path" goes to G and its "output" names the
            // report file.
            arguments = G.getParameters(args, parameters);
            
            // Built before any branch, because help, error logging and WriteLog all go through g.
            g = new G("satin-env", "env.txt", arguments["path"]);

            if (arguments.ContainsKey("help"))
            {
                g.help(parameters);
            }
            else if (arguments.ContainsKey("error"))
            {
                // The parser's error text is logged before help is shown, so the log records why
                // the run stopped.
                g.WriteLog("Error: " + arguments["error"]);
                g.help(parameters);
            }
            else
            {
                string outputfile;
                outputfile = arguments["output"];
                // Header written through G before outfile exists, so it goes to G's own output and
                // not to the report.
                g.write_header("", arguments);
                // FileMode.Create truncates an existing report, so each run starts from an empty
                // file.
                outfile = new StreamWriter(File.Open(outputfile, FileMode.Create));
                // Every WriteLine reaches disk at once, so early returns and process exits still
                // leave the lines written so far.
                outfile.AutoFlush = true;
                WriteLog("Operation System Information");
                WriteLog("----------------------------");   
                WriteLog("Name = " + OSInfo.Name);
                WriteLog("Edition = " + OSInfo.Edition);
                WriteLog("Service Pack " + OSInfo.ServicePack);
                WriteLog("Version = " + OSInfo.VersionString);
                // getTeamViewerID is called here and again for the file line; each call copies and
                // rescans the newest log.
                WriteLog("Teamviewer = " + getTeamViewerID());
                outfile.WriteLine("machine name=" + Environment.MachineName);
                outfile.WriteLine("operating system=" + OSInfo.Name);
                outfile.WriteLine("edition=" + OSInfo.Edition);
                outfile.WriteLine("service pack=" + OSInfo.ServicePack);
                outfile.WriteLine("version=" + OSInfo.VersionString);
                outfile.WriteLine("current directory=" + Directory.GetCurrentDirectory());
                outfile.WriteLine("teamviewer=" + getTeamViewerID());
                
                // Returns null when the variable is unset, which produces the "not defined" line.
                string terminal = Environment.GetEnvironmentVariable("terminal");
                if (terminal == null)
                {
                    outfile.WriteLine("terminal=not defined");
                    WriteLog("terminal=not defined");
                }
                else
                {
                    outfile.WriteLine("terminal=" + terminal);
                    WriteLog("terminal=" + terminal);
                }
                // getService returns the string "Null" when the service status can't be read, and
                // that is treated as not installed. Any other value counts as installed, and only
                // "Running" counts as running.
                string status = getService("Satin-Interface");
                if (status == "Null")
                {
                    outfile.WriteLine("interface service installed=false");
                    WriteLog("interface service installed=false");
                }
                else
                {
                    outfile.WriteLine("interface service installed=true");
                    WriteLog("interface service installed=true");
                    if (status == "Running")
                    {
                        outfile.WriteLine("interface service running=true");
                        WriteLog("interface service running=true");
                    }
                    else
                    {
                        outfile.WriteLine("interface service running=false");
                        WriteLog("interface service running=false");
                    }
                }

                // Only reported. getSatinINI and setSatinINI open the same relative path
                // themselves.
                string satin_ini = @".\programs\ss.ini";
                outfile.WriteLine("ini file=" + satin_ini);
                
                #region antivirus
                // Any exception from the antivirus checks is swallowed, so the report simply lacks
                // firewall lines and carries on.
                try
                {
                    antivirus defender = new antivirus();
                    
                    if (defender.Firewall != "") outfile.WriteLine("firewall=" + defender.Firewall);
                    // The port 3351 line is written only when FirewallRunning reports true;
                    // otherwise neither opened nor closed appears.
                    if (defender.FirewallRunning())
                    {
                        outfile.WriteLine("firewall=windows");
                        if (defender.isPortFound(3351))
                        {
                            outfile.WriteLine("port 3351=opened");
                        }
                        else
                        {
                            outfile.WriteLine("port 3351=closed");
                        }
                    }
                    
                }
                catch { }
                #endregion
                #region networking
                // Writes IPv4 address lines straight into outfile, which must already be open.
                myNetworkingDetails();

                // The key includes the bracketed section text, because getSatinINI compares it
                // against the whole text before the first '=' on each line.
                outfile.WriteLine("satin folder=" + getSatinINI("/[MAGIC_LOGICAL_NAMES]satin"));
                #endregion

                #region checking pervasive
                WriteLog("Checking registry to see if Pervasive is installed");
                // "***" is the sentinel from getPSQLKeyValue for a missing value or key.
                string perv_installed = getPSQLKeyValue("Home Directory");
                if (perv_installed == "***")
                {
                    WriteLog("Can't find Pervasive");
                    outfile.WriteLine("pervasive=not installed");
                }
                else outfile.WriteLine("pervasive=installed");

                if (OSInfo.IsOS64Bit())
                {
                    WriteLog("Bits = 64");
                    outfile.WriteLine("bits=64");
                }
                else
                {
                    WriteLog("Bits = 32");
                    outfile.WriteLine("bits=32");
                }

                WriteLog("Find if pervasive is running");
                WriteLog("->Check service");
                // With no service, the process list decides "running". If the service exists and
                // runs, no "running" line is written at all. If it exists but is in any other
                // state, "running=false" is written.
                string perv_status = getService("Pervasive Workgroup Engine");
                if (perv_status != "Null") outfile.WriteLine("pervasive service=true");
                if (perv_status == "Null")
                {
                    outfile.WriteLine("pervasive service=false");
                    if (IsProcessOpen("w3dbsmgr")) outfile.WriteLine("pervasive running=true");
                    else outfile.WriteLine("pervasive running=false");
                }
                else if (perv_status != "Running")
                {
                    outfile.WriteLine("pervasive running=false");
                }

                #endregion

                // Read a second time to decide whether to continue. An empty result means no
                // matching line or an unreadable ini, and the report closes before the cash
                // manager and .NET sections.
                string satinsrc = getSatinINI("/[MAGIC_LOGICAL_NAMES]satin");
                if (satinsrc == "")
                {
                    outfile.WriteLine("ini file=not found");
                    outfile.Close();
                    return;
                }


                // Collapses doubled backslashes, e.g. \\\\srv\\satin becomes \\srv\satin.
                satinsrc = satinsrc.Replace(@"\\", @"\");
                // Drops the first two characters and keeps text up to the next backslash:
                // \\srv\satin becomes srv\satin and then srv. Values of two characters or fewer
                // give "".
                string prefix = satinsrc.Length > 2 ? satinsrc.Substring(2) : "";
                int i = prefix.IndexOf('\\');
                if (i >= 0) prefix = prefix.Substring(0, i);

                outfile.WriteLine("database source=" + satinsrc);
                #region cash manager
                // Reads cm.ini from the current directory. Each line starting with '[' opens a new
                // section dictionary, and key=value lines fill the current one. A missing file, a
                // key line before any section, a duplicate key or a section lacking cm, hotel or
                // getid throws into the catch. Lines already written for earlier sections stay in
                // the report.
                try
                {
                    List<Dictionary<string, string>> cms = new List<Dictionary<string, string>>();
                    Dictionary<string, string> cmCurrent = null;
                    // FileShare.ReadWrite lets the file be read while another process holds it
                    // open for writing.
                    using (StreamReader cminiFile = new StreamReader(File.Open("cm.ini", FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        while (!cminiFile.EndOfStream)
                        {
                            string line = cminiFile.ReadLine();
                            // Saves the finished section before starting a new one; the first '['
                            // has no previous section to save.
                            if (line.Trim().StartsWith("["))
                            {
                                //new cm section
                                if (cmCurrent != null) cms.Add(cmCurrent);
                                cmCurrent = new Dictionary<string, string>();
                            }
                            else
                            {
                                // With a limit of 2, "a=b=c" yields key "a" and value "b=c".
                                string[] value = line.Trim().Split(new[] { '=' }, 2); //split only 1st char

                                // Blank lines and lines without '=' are skipped.
                                if (value.Length == 2)                        
                                {
                                    // Dictionary.Add throws on a repeated key within one section,
                                    // which ends in the catch.
                                    cmCurrent.Add(value[0], value[1]);
                                }
                            }

                        }
                    }
                    // Adds the last open section after the loop. A file with no '[' line adds
                    // null, and indexing it below throws into the catch.
                    cms.Add(cmCurrent);

                    // Each section must contain cm, hotel and getid, or the indexer throws
                    // KeyNotFoundException.
                    foreach (Dictionary<string, string> cm in cms)
                    {
                        WriteLog("cm=" + cm["cm"]);
                        WriteLog("cm hotel=" + cm["hotel"]);
                        WriteLog("cm id=" + cm["getid"]);
                        outfile.WriteLine("cm=" + cm["cm"]);
                        outfile.WriteLine("cm hotel=" + cm["hotel"]);
                        outfile.WriteLine("cm id=" + cm["getid"]);

                    }
                }
                catch
                {
                    WriteLog("cm-config cm=not defined");
                    outfile.WriteLine("cm-config cm=not defined");
                }
                #endregion

                #region dotnet version
                // May also return an exception message from the registry read, in which case the
                // parse below yields 0.
                string dotnetVersion = getDotNetVersion();
                int dotnetVersionNum = 0;
                // Pads two-part versions so every result has three parts: "4.0" becomes "4.0.0"
                // and then 400; "4.7.1" becomes 471.
                if (dotnetVersion.Length <= 3) dotnetVersion += ".0";
                //to cast to int remove .
                if (!Int32.TryParse(dotnetVersion.Replace(".", ""), out dotnetVersionNum)) dotnetVersionNum = 0;
                WriteLog("dotnet version=" + dotnetVersion);
                outfile.WriteLine("dotnet version=" + dotnetVersion);
                WriteLog("dotnet version#=" + dotnetVersionNum);
                outfile.WriteLine("dotnet version#=" + dotnetVersionNum);
                #endregion
                
                // Normal end of the report branch; the early return above closes the file itself.
                outfile.Close();
            }
        }

        #endregion

        /// <summary>
        /// Copies ss.ini line by line into ip.ini. Each non-comment line whose trimmed key equals
        /// fieldName is written commented out with ';', followed by a new fieldName=value line.
        /// Comment lines and other lines are copied unchanged. Every matching line is replaced, not
        /// just the first. The method returns "" in every case, and errors are only logged.
        /// </summary>
        public static string setSatinINI(string fieldName, string value)
        {
            try
            {
                StreamReader satin_ini_file = new StreamReader(@".\programs\ss.ini");
                StreamWriter satin_ini_new_file = new StreamWriter(File.Open(@".\programs\ip.ini", FileMode.Create));
                while (!satin_ini_file.EndOfStream)
                {
                    string line = satin_ini_file.ReadLine();
                    if (!line.TrimStart().StartsWith(";"))
                    {
                        // The split is on every '=', but only the key part before the first '=' is
                        // compared.
                        string[] data = line.Split('=');
                        if (data[0].Trim() == fieldName)
                        {
                            satin_ini_new_file.WriteLine(";" + line);
                            satin_ini_new_file.WriteLine(fieldName + "=" + value);
                        }
                        else satin_ini_new_file.WriteLine(line);
                    }
                    else satin_ini_new_file.WriteLine(line);
                }
                satin_ini_file.Close();
                satin_ini_new_file.Close();


            }
            catch (Exception e)
            {
                WriteLog("Error opening satin ini file: " + e.Message);
            }


            return "";
        }

        /// <summary>
        /// Starts satinConnect.exe with -SRDE from the current directory and does not wait for it.
        /// It returns false only when Process.Start throws, for example when the executable is
        /// absent.
        /// </summary>
        private static bool runSatinConnect()
        {
            WriteLog("Starting SatinConnect()");
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = @".\satinConnect.exe";
            startInfo.Arguments = "-SRDE";
            startInfo.WorkingDirectory = @".\";

            startInfo.CreateNoWindow = true;
            
            Process process = null;
            try
            {
                startInfo.WindowStyle = ProcessWindowStyle.Maximized;
                process = Process.Start(startInfo);
                
            }
            catch (Exception)
            {
                WriteLog("satinConnect - does not exist");
                
                return false;
            }
            
            

            return true;
        }


        /// <summary>
        /// Starts w3dbsmgr.exe from the given folder, then waits a fixed 5 seconds. It returns
        /// false if the process has already exited by then. Process.Start is not inside a try, so
        /// start errors reach the caller.
        /// </summary>
        private static bool runPSQL(string path)
        {
            WriteLog("runPSQL->Starting microkernal engine");
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = path + @"\w3dbsmgr.exe";
            startInfo.Arguments = "-SRDE";
            startInfo.WorkingDirectory = path;
            Process process = Process.Start(startInfo);

            System.Threading.Thread.Sleep(5000);
            if (process.HasExited)
            {
                WriteLog("runPSQL->process start failed");
                return false;
            }
          
            return true;
        }

        /// <summary>
        /// Relaunches mgrntw.exe with the arguments taken from a full command line. Where an mgrntw
        /// process already has this command line, it is brought to the front first. On major OS
        /// version 6 or later, satin-set-appid.exe is also started with both process ids. It
        /// returns false only when the arguments can't be found.
        /// </summary>
        private static bool runSatin(string commandline)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo();
            
            Process process = Library.process.getProcessFromCommandLine("mgrntw", commandline);
            if (process != null)
            {
                Library.process.bringToFront(process);
                Application.Exit();
            }

            WriteLog("runSatin->Starting up Satin Program");
            startInfo.FileName = @".\mgrntw.exe";
            String command = commandline;
            // The arguments begin at the first space after ".exe". For mgrntw.exe /a b, i moves
            // from 6 to the space at 10, giving " /a b" with the leading space kept.
            int i = command.ToLower().IndexOf(".exe");
            if (i < 0)
            {
                WriteLog("No parameters");
                return false;
            }

            while (command[i] != ' ')
            {
                i++;
                // A command line ending right after the executable name has no space to find, so
                // the method stops here.
                if (i == command.Length)
                {
                    WriteLog("No command arguments");
                    return false;
                }
            }

            command = command.Substring(i);

            WriteLog("runSatin->Parameters " + command);

            startInfo.Arguments = command;
            startInfo.WorkingDirectory = @".\";
            startInfo.WindowStyle = ProcessWindowStyle.Maximized;
            Process process2 = Process.Start(startInfo);
            
            WriteLog("runSatin->Major Verion " + OSInfo.MajorVersion.ToString());

            if (OSInfo.MajorVersion >= 6)
            {
                try
                {
                    WriteLog("runSatin->Setting AppID ");
                    // The 2-second pause gives the new process time to start before its id is
                    // handed on.
                    System.Threading.Thread.Sleep(2000);
                    startInfo = new ProcessStartInfo();
                    startInfo.FileName = @".\satin-set-appid.exe";
                    startInfo.WorkingDirectory = @".\";
                    startInfo.WindowStyle = ProcessWindowStyle.Minimized;
                    // Passes the new process id, this process's id and the original command line
                    // in quotes.
                    startInfo.Arguments = "satin=" + process2.Id + " startup=" + System.Diagnostics.Process.GetCurrentProcess().Id + " command=\"" + commandline + "\"";
                    process2 = Process.Start(startInfo);
                }
                catch (Exception e)
                {
                    // Errors here go to the console, not to G, and the method still logs "AppID
                    // Set" and returns true.
                    Console.WriteLine(e.Message);
                }
            }
            WriteLog("runSatin->AppID Set ");
            System.Threading.Thread.Sleep(5000);


            return true;
        }
        /// <summary>
        /// Runs BTRAccess.exe with source as its arguments and blocks until it exits, with no
        /// timeout. It returns the exit code, or -1 when the program can't be started. Non-zero
        /// codes are logged, with text from btrieve_errors when the code is listed.
        /// </summary>
        public static int CheckSatin(string source)
        {
            WriteLog("Checking satin");
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.FileName = @".\BTRAccess.exe";
            startInfo.Arguments = source;

            Process process = null;
            try
            {
                process = Process.Start(startInfo);
                
            }
            catch (Exception e)
            {
                WriteLog("Error starting BTRAccess " + e.Message);
                return -1;
            }

            process.WaitForExit();
            int exitCode;

            exitCode = process.ExitCode;
            if (exitCode != 0)
            {
                if (btrieve_errors.ContainsKey(exitCode))
                    WriteLog("Error opening satin file. Error [" + exitCode.ToString() + "] " + btrieve_errors[exitCode]);
                else
                    WriteLog("Error opening satin file. Error [" + exitCode.ToString() + "] ");
            }

            return exitCode;
        }
        /// <summary>
        /// Returns the trimmed text between the first and second '=' on the first non-comment line
        /// whose trimmed key equals fieldName, so "key = a=b" gives "a". There is no section
        /// tracking; every line is compared. It returns "" when nothing matches or when reading
        /// fails, including a matching line with no '='.
        /// </summary>
        public static string getSatinINI(string fieldName)
        {
            try
            {
                StreamReader inifile = new StreamReader(@".\programs\ss.ini");
                while (!inifile.EndOfStream)
                {
                    string line = inifile.ReadLine();

                    line = line.TrimStart();
                    if (!line.StartsWith(";"))
                    {
                        string[] data = line.Split('=');
                        if (data[0].Trim() == fieldName)
                        {
                            inifile.Close();

                            return data[1].Trim();

                        }
                    }

                }
                inifile.Close();


            }
            catch (Exception e)
            {
                WriteLog("Error opening satin ini file: " + e.Message);
            }


            return "";
        }


        /// <summary>
        /// Builds a new dictionary each call, so repeated calls replace the table instead of
        /// throwing on duplicate keys.
        /// </summary>
        public static void loadBTrieveErrors()
        {
            btrieve_errors = new Dictionary<int, string>();
            btrieve_errors.Add(8013, "Error Loading Components");
            btrieve_errors.Add(35, "Directory Error");
            btrieve_errors.Add(94, "Permission Error");
            btrieve_errors.Add(11, "Bad Filename (Could not access file)");
        }

        /// <summary>
        /// Every log line in Program goes through here to the shared G instance.
        /// </summary>
        public static void WriteLog(string message)
        {
            g.WriteLog(message);
        }

        /// <summary>
        /// ipname, out ipaddress
        /// If ipname resolves, ipaddr is the first IPv4 address of ipname
        /// If ipname does not resolve, ipaddr is 0.0.0.0
        /// </summary>
        /// <param name="ipname">computer name/ip address to ping</param>
        /// <param name="ipaddr">ip address </param>
        /// <returns>
        /// true if able to ping
        /// false if not able to pign </returns>
        private static bool canPing(string ipname, out string ipaddr)
        {
            // Set before the lookup, so a failed DNS lookup returns false with this value.
            ipaddr = "0.0.0.0";

            IPHostEntry addrEntry = null;

            try
            {
                addrEntry = Dns.GetHostEntry(ipname);
            }
            catch
            {
                WriteLog("canPing->" + ipname + " not in DNS table");
                return false;
            }
            IPAddress[] address = addrEntry.AddressList;
            int i = 0;
            while (address[i].AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) i++;
            // Assigned before the ping, so callers get the resolved IPv4 address even when the
            // ping fails.
            ipaddr = address[i].ToString();

            Ping pingSender = new Ping();

            // Create a buffer of 32 bytes of data to be transmitted.
            PingOptions options = new PingOptions();
            options.DontFragment = true;
            string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);

            // The timeout is 120 ms. The ping goes to the first address in the list. Any status
            // other than Success, or an exception from Send, ends in false.
            int timeout = 120;
            PingReply reply = null;
            try
            {
                reply = pingSender.Send(address[0], timeout, buffer, options);
                if (reply.Status == IPStatus.Success)
                {
                    WriteLog("canPing->Able to Ping Server");
                    return true;
                }
                else
                {
                    WriteLog("canPing->Unable to Ping Server: " + reply.Status.ToString());
                }
            }
            catch
            {
                WriteLog("canPing->Unable to Ping Gateway: Bad Address");
            }
            return false;



        }

        /// <summary>
        /// Logs the host's addresses and name, then pings every gateway of each adapter that is Up.
        /// It returns true if any gateway answers. It does not stop at the first success, so every
        /// gateway is logged. Adapters in any other state are skipped.
        /// </summary>
        private static bool IsOnNetwork()
        {
            WriteLog("**** Finding Network Health ****");
            WriteLog("********************************");
            string strHostName = System.Net.Dns.GetHostName();
            IPHostEntry addrEntry = Dns.GetHostEntry(strHostName);
            IPAddress[] address = addrEntry.AddressList;

            for (int i = 0; i < address.Length; i++)
            {
                try
                {
                    // The try keeps one address that fails to format from stopping the listing.
                    WriteLog("IP Address            | " + address[i].ToString() + "\r\n");
                }
                catch
                {
                    WriteLog("IP Address            | ");
                }
            }


            WriteLog("Hostname             | " + addrEntry.HostName);

            bool status = false;

            NetworkInterface[] all_adapter = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface netInterface in all_adapter)
            {

                WriteLog("*** Adaptor: " + netInterface.Name + "***");
                WriteLog(netInterface.Description);

                if (netInterface.OperationalStatus != OperationalStatus.Up)
                {
                    WriteLog("Adapter is not operational " + netInterface.OperationalStatus.ToString());
                    WriteLog("**************************");
                    continue;

                }
                IPInterfaceProperties adapterProperties = netInterface.GetIPProperties();
                GatewayIPAddressInformationCollection addresses = adapterProperties.GatewayAddresses;
                // Adapters without gateways log only their name and description and leave status
                // unchanged.
                if (addresses.Count > 0)
                {
                    foreach (GatewayIPAddressInformation gateway in addresses)
                    {
                        WriteLog("Gateway Address  | " + gateway.Address.ToString());

                        IPAddress GatewayIP = gateway.Address;

                        Ping pingSender = new Ping();

                        // Create a buffer of 32 bytes of data to be transmitted.
                        PingOptions options = new PingOptions();
                        options.DontFragment = true;
                        string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                        byte[] buffer = System.Text.Encoding.ASCII.GetBytes(data);

                        int timeout = 120;
                        PingReply reply = null;
                        try
                        {
                            reply = pingSender.Send(GatewayIP, timeout, buffer, options);
                            if (reply.Status == IPStatus.Success)
                            {
                                WriteLog("Able to Ping Gateway");
                                // Once true, later failed pings don't reset it.
                                status = true;
                            }
                            else
                            {
                                WriteLog("Unable to Ping Gateway: " + reply.Status.ToString());
                            }
                        }
                        catch
                        {
                            WriteLog("Unable to Ping Gateway: Bad Address");

                        }

                    }
                }

            }
            return status;


        }

        /// <summary>
        /// Returns true at once if the service is already running. Otherwise it starts the service,
        /// waits up to 5 seconds, pauses 2 more seconds and rereads the status. It returns false if
        /// the service still isn't running or if any step throws; WaitForStatus throws when the 5
        /// seconds pass.
        /// </summary>
        private static bool startService(string SERVICENAME)
        {
            ServiceController serviceController = new ServiceController(SERVICENAME);
            if (serviceController.Status != ServiceControllerStatus.Running)
            {
                try
                {
                    serviceController.Start();

                    serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(5));
                    System.Threading.Thread.Sleep(2000);
                    serviceController.Refresh();
                    if (serviceController.Status != ServiceControllerStatus.Running)
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks in the application data folder for the subfolder named in the code, takes its most
        /// recently written *.log and copies it to tv.tmp in the current directory. It returns the
        /// first 9 characters after an "&amp;id=" that are all digits. It returns "000000000" when
        /// the folder is missing, there are no logs, no occurrence qualifies or any step throws.
        /// </summary>
        private static string getTeamViewerID()
        {
            try
            {
                string TVfolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                if (Directory.Exists(TVfolderPath + "\\Teamviewer"))
                {
                    DirectoryInfo d = new DirectoryInfo(TVfolderPath + "\\Teamviewer");
                    FileSystemInfo[] logs = d.GetFileSystemInfos("*.log");

                    // The comparer compares b to a, so the sort is newest first and logs[0] is the
                    // latest file.
                    Array.Sort<FileSystemInfo>(logs, delegate(FileSystemInfo a, FileSystemInfo b) { return b.LastWriteTime.CompareTo(a.LastWriteTime); });

                    // The copy is read instead of the live log; the read also allows shared
                    // read/write access.
                    File.Copy(logs[0].FullName, "tv.tmp", true);
                    StreamReader sr = new StreamReader(File.Open("tv.tmp", FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                    string record = sr.ReadToEnd();
                    sr.Close();
                    bool found = false;
                    int curpos = 0;
                    while (!found)
                    {
                        // Each search starts one past the previous hit, so a non-numeric match
                        // moves on to the next "&id=".
                        curpos = record.IndexOf("&id=", curpos + 1);
                        if (curpos == -1)
                        {
                            return "000000000";
                        }
                        // "&id=123456789&" gives 123456789. "&id=12345&v=1" gives "12345&v=1",
                        // which fails the digit test, so the loop continues.
                        string id = record.Substring(curpos + 4, 9);
                        if (System.Text.RegularExpressions.Regex.IsMatch(id, @"^\d+$"))
                        {
                            return id;
                        }
                    }
                }
            }
            catch
            {

            }
            return "000000000";
        }

        /// <summary>
        /// return Running, Stopped, Paused, Stopping, Starting, Status Changing, or Null if service does not exist
        /// </summary>
        /// <param name="SERVICENAME"></param>
        /// <returns></returns>
        private static string getService(string SERVICENAME)
        {
            // Building the controller does not contact the service; reading Status does, so any
            // exception there turns into "Null".
            ServiceController serviceController = new ServiceController(SERVICENAME);
            try
            {
                switch (serviceController.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";
                    case ServiceControllerStatus.Stopped:
                        return "Stopped";
                    case ServiceControllerStatus.Paused:
                        return "Paused";
                    case ServiceControllerStatus.StopPending:
                        return "Stopping";
                    case ServiceControllerStatus.StartPending:
                        return "Starting";
                    // Pause and continue pending states both fall here.
                    default:
                        return "Status Changing";
                }
            }
            catch { return "Null"; }
        }

        /// <summary>
        /// Detects if a process is open
        /// </summary>
        /// <param name="name">The name of the process</param>
        /// <returns>True if open</returns>
        public static bool IsProcessOpen(string name)
        {
            //here we're going to get a list of all running processes on
            //the computer
            foreach (Process clsProcess in Process.GetProcesses())
            {
                // The match is a case-sensitive substring of the process name, so any longer name
                // containing the text also counts.
                if (clsProcess.ProcessName.Contains(name))
                {
                    //process found so return true
                    return true;
                }
            }
            //process not found, return false
            return false;
        }
        private static string getPSQLKeyValue(string key)
        {
            // On a 64-bit OS the engine's settings are read under Wow6432Node, where the 32-bit
            // registry view is stored. "***" is returned when the value or its key is absent (GetValue
            // gives null for a missing key), and Main tests for exactly that string.
            if (OSInfo.IsOS64Bit()) return (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Wow6432Node\\Pervasive Software\\MicroKernel Workgroup Engine\\Version 9\\Settings", key, "***") ?? "***";
            else return (string)Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Pervasive Software\\MicroKernel Workgroup Engine\\Version 9\\Settings", key, "***") ?? "***";
        }

        private static string getIniFile()
        {
            //COMMAND LINE: ...satin.exe ... /@..programs\ini.ini ...

            String command = Environment.CommandLine;
            int i = command.ToLower().IndexOf("/@programs\\");
            if (i < 0)
            {
                WriteLog("No parameters");
                msgbox("No Parameters. Please contact support", "Satin Start Failure");
                return "";
            }
            int j = command.ToLower().IndexOf(' ', i);
            command = command.Substring(i + 11, j - i - 11);

            return command;

        }

        /// <summary>
        /// Shows Yes/No with an offer of remote support. On No it just returns. On Yes it starts
        /// OnlineAssistanceStart.exe, using the "runas" verb on major version 6 or later, then
        /// closes outfile and ends the process with code 0. That path needs outfile to be open.
        /// </summary>
        private static void msgbox(string Message, string Header)
        {
            DialogResult result;
            result = MessageBox.Show(Message + "\nStart Remote Support?", Header, MessageBoxButtons.YesNo);

            if (result == DialogResult.Yes)
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();

                startInfo.FileName = @".\OnlineAssistanceStart.exe";
                startInfo.CreateNoWindow = true;
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    startInfo.Verb = "runas";
                }

                Process process = Process.Start(startInfo);
                outfile.Close();
                Environment.Exit(0);

            }
        }
        /// <summary>
        /// For each interface that returns IPv4 properties, writes every IPv4 unicast address
        /// marked DNS-eligible. When at least one was written, it adds a single dhcp or static
        /// line.
        /// </summary>
        private static void myNetworkingDetails()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface networkInterface in networkInterfaces)
            {
                IPInterfaceProperties ipProperties = networkInterface.GetIPProperties();
                IPv4InterfaceProperties ipProperties4 = ipProperties.GetIPv4Properties();
                UnicastIPAddressInformationCollection ipAddresses = ipProperties.UnicastAddresses;
                if (ipProperties4 != null)
                {
                    bool containsIP = false;
                    foreach (UnicastIPAddressInformation ipAddress in ipAddresses)
                    {

                        if (ipAddress.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork && ipAddress.IsDnsEligible)
                        {
                            outfile.WriteLine("ip address=" + ipAddress.Address.ToString());
                            containsIP = true;
                        }
                    }
                    // The else binds to the inner if, so nothing is written when no address
                    // qualified.
                    if (containsIP) if (ipProperties4.IsDhcpEnabled) outfile.WriteLine("ip address type=dhcp");
                        else outfile.WriteLine("ip address type=static");
                }
            }

        }


        /// <summary>
        /// Distinct from getDotNetVersion only by case. It adds a version for a registry key whose
        /// Install value is "1", using the first three characters of its Version value. If Version
        /// is empty, it uses the key name without a leading 'v' instead. For example, "4.7.03062"
        /// gives 4.7 and "v3.5" gives 3.5. Null keys are ignored, and each version is added once.
        /// </summary>
        private static void GetDotNetVersion(RegistryKey parentKey, string subVersionName, List<Version> versions)
        {
            if (parentKey != null)
            {
                var install = Convert.ToString(parentKey.GetValue("Install"));
                if (install == "1")
                {
                    var strVersion = Convert.ToString(parentKey.GetValue("Version"));
                    if (string.IsNullOrEmpty(strVersion))
                    {
                        if (subVersionName.StartsWith("v"))
                            strVersion = subVersionName.Substring(1, 3);
                        else
                            strVersion = subVersionName.Substring(0, 3);
                    }
                    else
                    {
                        strVersion = strVersion.Substring(0, 3);
                    }

                    // The three characters must parse as a Version, or the constructor throws to
                    // the caller.
                    var version = new Version(strVersion);
                    if (!versions.Contains(version))
                        versions.Add(version);
                }
            }
        }
        /// <summary>
        /// When 4.0 is among the installed versions, reads the Release value under v4\Full and
        /// returns the first threshold it reaches, checking from highest down. For example, 394802
        /// gives "4.6.2". A missing key gives "4.0.0". A value below every threshold falls through
        /// to the first list entry. An exception returns its message text.
        /// </summary>
        public static string getDotNetVersion()
        {
            //https://msdn.microsoft.com/en-us/library/hh925568.aspx
            //if it has .NET 4.0 then check other registry for full version
            //4.0.25400 in Windows 7 instead of 4.5.50938
            var versions = InstalledDotNetVersions();
            if (versions.Contains(new Version("4.0")))
            {
                try
                {
                    Object value = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full", "Release", 0);
                    if (value == null)
                    {
                        return "4.0.0";
                    }
                    // Registry.GetValue returns the default 0 when the key exists but Release is
                    // absent, and 0 passes no threshold.
                    int releaseKey = (int)value;
                    if (releaseKey >= 461308) return "4.7.1";
                    if (releaseKey >= 460798) return "4.7.0";
                    if (releaseKey >= 394802) return "4.6.2";
                    if (releaseKey >= 394254) return "4.6.1";
                    if (releaseKey >= 393295) return "4.6.0";
                    if (releaseKey >= 379893) return "4.5.2";
                    if (releaseKey >= 378675) return "4.5.1";
                    if (releaseKey >= 378389) return "4.5.0";

                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
            // After the reverse in InstalledDotNetVersions, this is the last version collected in
            // registry enumeration order.
            return versions[0].ToString();
        }
        /// <summary>
        /// Walks each subkey under NDP and tests the subkey itself and its Client and Full
        /// children, which lets GetDotNetVersion add each version once. It returns an empty list
        /// when NDP is absent.
        /// </summary>
        public static List<Version> InstalledDotNetVersions()
        {
            var versions = new List<Version>();

            var baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");
            if (baseKey != null)
            {
                var subKeyNames = baseKey.GetSubKeyNames();

                foreach (var subKeyName in subKeyNames)
                {
                    GetDotNetVersion(baseKey.OpenSubKey(subKeyName), subKeyName, versions);

                    // A missing Client or Full child opens as null, and GetDotNetVersion skips it.
                    GetDotNetVersion(baseKey.OpenSubKey(subKeyName).OpenSubKey("Client"), subKeyName, versions);
                    GetDotNetVersion(baseKey.OpenSubKey(subKeyName).OpenSubKey("Full"), subKeyName, versions);
                }
            }

            // Reversed so the last version found comes first, which getDotNetVersion then reads as
            // versions[0].
            versions.Reverse();
            return versions;
        }




    }
}
