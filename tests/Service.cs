using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

/// <summary>
/// The service's stand-in (stubs/Service1), started on the client's URL with a data folder of
/// its own for the tests of the "service" collection, and stopped after them.
/// </summary>
public class Service : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "svc" + Guid.NewGuid().ToString("N"));
    private readonly Process process;

    public Service()
    {
#if DEBUG
        const string config = "Debug";
#else
        const string config = "Release";
#endif
        string dll = Path.Combine(Repo(), "stubs", "Service1", "bin", config, "net10.0", "Service1.dll");
        var psi = new ProcessStartInfo("dotnet", String.Format("\"{0}\" --urls http://127.0.0.1:5080 --DataDir \"{1}\"", dll, Data));
        psi.UseShellExecute = false;
        process = Process.Start(psi);
        for (int i = 0; ; i++)
        {
            try
            {
                new TcpClient("127.0.0.1", 5080).Close();
                return;
            }
            catch (SocketException)
            {
                if (i == 100 || process.HasExited) throw;
                Thread.Sleep(200);
            }
        }
    }

    private static string Repo([CallerFilePath] string source = "")
    {
        return Path.GetDirectoryName(Path.GetDirectoryName(source));
    }

    public string In(string name)
    {
        return Path.Combine(Data, name);
    }

    public void Dispose()
    {
        process.Kill();
        process.WaitForExit();
    }
}

[CollectionDefinition("service")]
public class ServiceCollection : ICollectionFixture<Service>
{
}
