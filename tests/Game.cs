using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Telretor.Tests
{
    /// <summary>
    /// Runs the example host (the game as Unity would run it) as a child process with a command
    /// script and a HOME of its own, then reads its status lines and saved prefs.
    /// </summary>
    public class Game
    {
        public readonly string home = Path.Combine(Path.GetTempPath(), "telretor-game-" + Guid.NewGuid().ToString("N"));
        public List<string> lines = new List<string>();
        public string errors;

        public Game Run(params string[] commands)
        {
            Directory.CreateDirectory(this.home);
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.Environment["HOME"] = this.home;
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                process.StandardInput.Close();
                this.lines = process.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
                process.WaitForExit();
                this.errors = error.Result;
            }
            return this;
        }

        /// <summary>A field of the last status line (error lines passed over), e.g. Last("state").</summary>
        public string Last(string field) => Field(this.lines.Last(line => line.StartsWith("state=")), field);

        public static string Field(string line, string field) =>
            line.Split(' ').Select(part => part.Split('=')).First(pair => pair[0] == field)[1];

        /// <summary>The states the run went through, in order, without repeats.</summary>
        public List<string> States() =>
            this.lines.Where(line => line.StartsWith("state=")).Select(line => Field(line, "state"))
                .Aggregate(new List<string>(), (list, state) => { if (list.Count == 0 || list.Last() != state) list.Add(state); return list; });

        /// <summary>The saved PlayerPrefs, key to value.</summary>
        public Dictionary<string, string> Prefs()
        {
            string path = Path.Combine(this.home, ".telretor", "prefs.txt");
            return File.ReadAllLines(path).Select(line => line.Split(' ')).Where(parts => parts.Length == 3)
                .ToDictionary(parts => Uri.UnescapeDataString(parts[1]), parts => Uri.UnescapeDataString(parts[2]));
        }
    }
}
