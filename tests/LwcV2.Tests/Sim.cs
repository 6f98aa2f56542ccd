using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace LwcV2.Tests
{
    //Runs stubs/lwbsim.py on a fresh pseudo-terminal path; its stdout lines are collected.
    public sealed class Sim : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ttyLWB" + Guid.NewGuid().ToString("N"));
        readonly Process proc;
        readonly List<string> lines = new List<string>();

        public Sim(string stateFile = null)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(System.IO.Path.Combine(dir, "stubs"))) dir = System.IO.Path.GetDirectoryName(dir.TrimEnd('/'));
            proc = Process.Start(new ProcessStartInfo("python3", $"{dir}/stubs/lwbsim.py {Path} {stateFile}")
            { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            proc.OutputDataReceived += (s, e) => { lock (lines) if (e.Data != null) lines.Add(e.Data); };
            proc.BeginOutputReadLine();
            Until(() => File.Exists(Path));
        }

        public Process Process => proc;

        public void Send(string control) => proc.StandardInput.WriteLine(control);

        //The stand-in's records after a "dump" control line.
        public string[] Dump()
        {
            lock (lines) lines.Clear();
            Send("dump");
            Until(() => Lines.Any(l => l.StartsWith("BOX")));
            Thread.Sleep(100);
            return Lines.Where(l => !l.StartsWith("<") && !l.StartsWith(">")).ToArray();
        }

        public string[] Lines { get { lock (lines) return lines.ToArray(); } }

        //Pumps the UI until cond holds (fails after 10 s).
        public static void Until(Func<bool> cond)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!cond())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public void Dispose()
        {
            if (!proc.HasExited) { Send("quit"); proc.WaitForExit(2000); }
            if (!proc.HasExited) proc.Kill();
        }
    }
}
