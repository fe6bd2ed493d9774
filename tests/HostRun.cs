/*
 * Starts Host.dll under dotnet in a new process for each Play call and sends it the commands
 * through standard input. The output comes back as text. Every call on one instance points the
 * host at the same fresh temporary data folder, so prefs saved in one run are loaded by the next.
 * Screens splits that output at lines that begin with "> " and drops the text before the first
 * prompt, so block i is what command i printed. Dispose deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;

// Runs the host (example/) in a fresh process: typed commands in, printed screen out.
public sealed class HostRun : IDisposable
{
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public HostRun() => Directory.CreateDirectory(DataDir);

    public string Play(string commands, params string[] options)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(DataDir);
        foreach (var option in options) start.ArgumentList.Add(option);
        using var process = Process.Start(start);
        // Both streams are drained asynchronously before anything is written, so a host that fills
        // its output or error pipe cannot stall while stdin is still being written.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEndAsync();
        // "; " separates commands and each one is sent as a line; the trailing quit ends the
        // session, so "wait 3; key escape" becomes three lines.
        process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
        process.StandardInput.Close();
        // After two minutes the whole process tree is killed, and the output read so far becomes
        // the exception message.
        if (!process.WaitForExit(120000)) { process.Kill(true); throw new TimeoutException(output.Result); }
        return output.Result;
    }

    // The screen printed after each command, in command order.
    public string[] Screens(string commands, params string[] options) =>
        System.Text.RegularExpressions.Regex.Split(Play(commands, options), "^> ", System.Text.RegularExpressions.RegexOptions.Multiline)[1..];

    public string Prefs
    {
        get => File.ReadAllText(Path.Combine(DataDir, "PlayerPrefs.json"));
        set => File.WriteAllText(Path.Combine(DataDir, "PlayerPrefs.json"), value);
    }

    public void Dispose()
    {
        // An IOException while deleting is swallowed, and the folder may be left behind.
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
