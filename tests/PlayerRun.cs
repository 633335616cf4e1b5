using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using StandIn;

namespace Tests
{
    /// <summary>
    /// Runs the Player as the program runs, with its own save folder, against a server stand-in on
    /// loopback that outlives the run (so a second start meets the same server).
    /// </summary>
    public sealed class PlayerRun : IDisposable
    {
        public readonly StandInServer Server = new StandInServer { Print = false };
        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "gp-test-" + Guid.NewGuid().ToString("N"), "files");
        /// <summary>What the last run wrote to standard error (Debug.Log).</summary>
        public string Log = "";
        /// <summary>A network address to use instead of the server (a server that is down).</summary>
        public string Network;
        /// <summary>The Player starts its own server, as `dotnet run --project Player` does, with its state file under this run's folder.</summary>
        public bool OwnServer;

        /// <summary>Starts the program, types the commands, and answers what it printed.</summary>
        public string Start(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = SaveFolder;
            if (OwnServer)
            {
                info.Environment.Remove("UNITY_NETWORK");
                info.Environment["HOME"] = Directory.CreateDirectory(Path.GetDirectoryName(SaveFolder)).FullName;
            }
            else info.Environment["UNITY_NETWORK"] = Network ?? Server.BaseAddress;
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                process.StandardInput.Write(string.Join("\n", commands) + "\n");
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(120000)) process.Kill();
                Log = error.Result;
                return output;
            }
        }

        /// <summary>The part of the output printed after the n-th `show` (1-based) up to the next command.</summary>
        public static string Shown(string output, int n = 1)
        {
            var at = -1;
            for (var i = 0; i < n; i++) at = output.IndexOf("> show\n", at + 1, StringComparison.Ordinal);
            if (at < 0) return "";
            var end = output.IndexOf("\n> ", at + 7, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>The board printed by a `show`: the tile number in each cell.</summary>
        public static int[][] Board(string shown)
        {
            var at = shown.IndexOf("Board:\n", StringComparison.Ordinal);
            if (at < 0) return null;
            return shown.Substring(at + 7).Split('\n').TakeWhile(l => l.StartsWith(" "))
                .Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(t => int.Parse(t.TrimEnd('*'))).ToArray()).ToArray();
        }

        /// <summary>The drags that put a board in order, cell by cell.</summary>
        public static string[] Solve(int[][] board)
        {
            var width = board[0].Length;
            var cells = board.SelectMany(r => r).ToArray();
            var drags = new List<string>();
            for (var i = 0; i < cells.Length; i++)
            {
                if (cells[i] == i) continue;
                var from = Array.IndexOf(cells, i);
                drags.Add("drag " + (from % width) + " " + (from / width) + " " + (i % width) + " " + (i / width));
                cells[from] = cells[i];
                cells[i] = i;
            }
            return drags.ToArray();
        }

        /// <summary>A line of a `show` naming that object, such as `TimeLabel "0:12"`.</summary>
        public static string Line(string shown, string name)
        {
            return shown.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(name + " ") || l == name);
        }

        public void Dispose()
        {
            Server.Dispose();
            try { Directory.Delete(Path.GetDirectoryName(SaveFolder), true); } catch (IOException) { }
        }
    }
}
