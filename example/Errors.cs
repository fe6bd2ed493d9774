// The host's part: exceptions and errors the engine logs from the game's callbacks (Unity logs them and goes on),
// printed as "error:" lines with the screen; everything logged still goes to standard error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Host;

static class Errors
{
    static readonly List<string> Pending = new List<string>();

    /// <summary>Watches standard error for the engine's "Exception: " and "Error: " log lines.</summary>
    public static void Hook() => Console.SetError(new Watch(Console.Error));

    sealed class Watch : TextWriter
    {
        readonly TextWriter inner;
        public Watch(TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding => inner.Encoding;
        public override void Write(char value) => inner.Write(value);
        public override void Write(string value) => inner.Write(value);
        public override void WriteLine(string value)
        {
            inner.WriteLine(value);
            if (value == null) return;
            if (value.StartsWith("Exception: ")) Pending.Add(Short(value.Substring(11)));
            else if (value.StartsWith("Error: ")) Pending.Add(Short(value.Substring(7)));
        }
    }

    /// <summary>The message's first line and the first stack frame.</summary>
    static string Short(string text)
    {
        var lines = text.Split('\n');
        string at = Array.Find(lines, l => l.TrimStart().StartsWith("at "));
        return lines[0].Trim() + (at != null ? " (" + at.Trim() + ")" : "");
    }

    /// <summary>A command the host could not carry out (no such object, not shown, ...).</summary>
    public static void Say(string message) => Pending.Add(message);

    public static void Report(Exception e)
    {
        if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
        Pending.Add(Short(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace));
    }

    public static void Flush()
    {
        foreach (var p in Pending) Console.WriteLine("error: " + p);
        Pending.Clear();
    }
}
