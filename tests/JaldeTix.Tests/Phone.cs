/*
 * Runs Device.dll as a child dotnet process and talks to it one line at a time. The API address
 * and the data folder reach the process through environment variables. Each command goes to
 * standard input, and the reply is read from standard output up to a "----" line. The constructor
 * reads the launch screen first, so each later Read returns the reply to its own command. Standard
 * error is collected in the background for failure messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using StandIn.Api;

namespace JaldeTix.Tests
{
    /// <summary>The app on the stand-in device, run as the README runs it (a process taking commands), against its own API stand-in.</summary>
    public sealed class Phone : IDisposable
    {
        readonly Process device;
        /// <summary>
        /// Filled from the error-event thread, so every access takes a lock on it.
        /// </summary>
        readonly StringBuilder errors = new StringBuilder();
        public ApiServer Api { get; }
        public string Folder { get; }
        public string Screen { get; private set; }

        public Phone(ApiServer api = null, string folder = null, IDictionary<string, string> environment = null)
        {
            // Passing an existing server and folder lets a later Phone run against the same API
            // data and the preferences an earlier process left behind.
            Api = api ?? ApiServer.Start();
            Folder = folder ?? Directory.CreateTempSubdirectory("jaldetix-phone").FullName;
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Device.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8, UseShellExecute = false,
            };
            start.Environment["JALDETIX_API_URL"] = Api.Url;
            start.Environment["JALDETIX_PHONE_DIR"] = Folder;
            // The caller's variables are applied last, so they can override the two above;
            // ShoppingTests uses this to set TZ.
            foreach (var variable in environment ?? new Dictionary<string, string>()) start.Environment[variable.Key] = variable.Value;
            device = Process.Start(start);
            device.ErrorDataReceived += (s, e) => { lock (errors) errors.AppendLine(e.Data); };
            device.BeginErrorReadLine();
            Screen = Read();
        }

        /// <summary>Gives the device one command and returns the screen it shows after it.</summary>
        public string Do(string command)
        {
            device.StandardInput.WriteLine(command);
            device.StandardInput.Flush();
            // Without Flush the command could stay buffered while Read waits for a reply.
            return Screen = Read();
        }

        public string Errors { get { lock (errors) return errors.ToString(); } }

        string Read()
        {
            var sb = new StringBuilder();
            var reading = Task.Run(() =>
            {
                string line;
                while ((line = device.StandardOutput.ReadLine()) != null && line != "----") sb.AppendLine(line);
            });
            if (!reading.Wait(TimeSpan.FromSeconds(90))) throw new TimeoutException("the device did not answer:\n" + sb + Errors);
            return sb.ToString();
        }

        /// <summary>What the app keeps in the phone's preferences (Settings).</summary>
        public JObject Preferences
        {
            get
            {
                var file = Path.Combine(Folder, "preferences.json");
                // A missing file gives an empty object, so a lookup returns null instead of
                // throwing.
                return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            }
        }

        public void Dispose()
        {
            try { device.StandardInput.WriteLine("quit"); device.WaitForExit(5000); } catch { }
            // Kill(true) also ends any child processes if quit did not close the device within
            // five seconds.
            if (!device.HasExited) device.Kill(true);
        }
    }
}
