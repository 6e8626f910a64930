/*
 * Starts the web host for a test class and stops it when the class is done. The constructor finds
 * Welririx.Host.exe by walking up from the test folder, picks a free loopback port, starts the exe
 * under mono on that port and then polls until it answers. Root gives the tests the base address,
 * and Dispose kills the process if it is still running.
 */
namespace Welririx.CDR.CodeEnforcement.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    /// <summary>Runs the web host (src/bin/Welririx.Host.exe under Mono) on a free port for the tests of a class; stops it on Dispose.</summary>
    public class HostFixture : IDisposable
    {
        private readonly Process m_host;

        public HostFixture()
        {
            string exe = FindHost();
            // Binding to port 0 lets the operating system choose a free port. The listener is
            // stopped right away so the host can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Root = new Uri("http://127.0.0.1:" + port + "/");
            m_host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --port " + port) { UseShellExecute = false });
            // If the host never comes up, Dispose kills the started process before the error is
            // rethrown, since xUnit does not dispose a fixture whose constructor failed.
            try
            {
                WaitUntilServing();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        public Uri Root { get; private set; }

        private void WaitUntilServing()
        {
            DateTime until = DateTime.Now.AddMinutes(2);
            // Retries a GET of the root page every half second. Only a WebException is retried,
            // and it is rethrown once the process has exited or two minutes have passed.
            while (true)
            {
                try
                {
                    new WebSession(Root).Get("/");
                    return;
                }
                catch (WebException)
                {
                    if (m_host.HasExited || DateTime.Now > until)
                        throw;
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>src/bin/Welririx.Host.exe, found by walking up from the test assembly's folder.</summary>
        private static string FindHost()
        {
            // Checks src/bin under each folder from the test assembly's base directory up to the
            // file system root.
            for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string exe = Path.Combine(dir.FullName, "src", "bin", "Welririx.Host.exe");
                if (File.Exists(exe))
                    return exe;
            }
            throw new FileNotFoundException("src/bin/Welririx.Host.exe not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }

        public void Dispose()
        {
            // Kill is skipped when the host has already exited, and WaitForExit lets the process
            // end before its handle is released.
            if (!m_host.HasExited)
            {
                m_host.Kill();
                m_host.WaitForExit();
            }
            m_host.Dispose();
        }
    }
}
