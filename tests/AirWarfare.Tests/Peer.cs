using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

// A player in a process of its own, driven by typed commands, as a second player needs.
public class Peer : IDisposable
{
	readonly Process process;
	readonly StringBuilder output = new StringBuilder ();
	int mark;

	public Peer (string masterServer)
	{
		string dll = typeof (Host).Assembly.Location;
		ProcessStartInfo info = new ProcessStartInfo ("dotnet", "\"" + dll + "\"");
		info.WorkingDirectory = Path.GetDirectoryName (dll);
		info.RedirectStandardInput = info.RedirectStandardOutput = true;
		info.UseShellExecute = false;
		info.Environment["AIRWARFARE_MASTER_SERVER"] = masterServer;
		process = Process.Start (info);
		process.OutputDataReceived += (sender, e) => {
			lock (output) output.AppendLine (e.Data);
		};
		process.BeginOutputReadLine ();
	}

	public void Run (params string[] commands)
	{
		foreach (string command in commands) process.StandardInput.WriteLine (command);
		process.StandardInput.Flush ();
	}

	// Waits until what it printed since the last wait shows the text, and gives all of that.
	public string Expect (string text, int seconds = 90)
	{
		DateTime end = DateTime.Now.AddSeconds (seconds);
		while (true) {
			lock (output) {
				string fresh = output.ToString ().Substring (mark);
				int at = fresh.IndexOf (text);
				if (at >= 0) {
					mark += at + text.Length;
					return fresh.Substring (0, at + text.Length);
				}
				if (DateTime.Now > end) Assert.Fail ("no \"" + text + "\" in:\n" + fresh);
			}
			Thread.Sleep (50);
		}
	}

	// The objects it shows now; a press of nothing marks the end of the list.
	public string World ()
	{
		Run ("world", "press end of world");
		return Expect ("press: no enabled control shows \"end of world\"");
	}

	public void Dispose ()
	{
		try {
			process.StandardInput.Close ();
			if (!process.WaitForExit (10000)) process.Kill ();
		} catch (Exception) {
		}
	}
}
