using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the start as a player does: `Example <scene>` with the actions on standard input, in a
/// process of its own (a fresh run of the game); returns what it printed.
/// </summary>
public static class Play
{
	public static string Run(string scene, string input, IDictionary<string, string> env = null)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			StandardOutputEncoding = System.Text.Encoding.UTF8,
			StandardInputEncoding = new System.Text.UTF8Encoding(false),
		};
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
		info.ArgumentList.Add(scene);
		if (env != null) foreach (var e in env) info.Environment[e.Key] = e.Value;
		using (Process p = Process.Start(info))
		{
			var error = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(input);
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output + error.Result;
		}
	}

	/// <summary>
	/// Each line stands in the output after the one before it.
	/// </summary>
	public static void InOrder(string output, params string[] lines)
	{
		int at = 0;
		foreach (string line in lines)
		{
			int found = output.IndexOf(line, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing after position " + at + ": " + line + "\n" + output);
			at = found + line.Length;
		}
	}
}
