using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The built client in a folder of its own, started as a launching program starts it: from
/// another current folder, on a worldpro.ini and send folder that the test makes.
/// </summary>
class Client
{
    public readonly string Dir = Path.Combine(Path.GetTempPath(), "wxm" + Guid.NewGuid().ToString("N"));

    public Client(string account, string user = "", int mode = 1)
    {
        Directory.CreateDirectory(Path.Combine(Dir, "send"));
        foreach (string f in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
        {
            File.Copy(f, Path.Combine(Dir, Path.GetFileName(f)));
        }
        File.WriteAllText(In("worldpro.ini"), String.Format("[Shipper Information]\r\nUPSAccount={0}\r\n[System settings]\r\n" +
            "Mode={1}\r\nEXE Version=2.5\r\n[ASYNC]\r\nUser={2}\r\nMailboxID=42\r\n", account, mode, user));
    }

    public string In(string name)
    {
        return Path.Combine(Dir, name);
    }

    /// <summary>Runs the program until it ends by itself and returns its log.</summary>
    public string Run(string args = "")
    {
        var psi = new ProcessStartInfo("mono", "\"" + In("wxmClient.exe") + "\" " + args);
        psi.UseShellExecute = false;
        psi.WorkingDirectory = Path.GetTempPath();
        using (Process p = Process.Start(psi))
        {
            Assert.True(p.WaitForExit(120000), "the program did not end by itself");
        }
        return File.Exists(In("wxmClient.log")) ? File.ReadAllText(In("wxmClient.log")) : "";
    }
}
