/*
 * Tests run the client executable under mono as a child process and judge it only by its exit
 * code, standard output and standard error. Missing or bad switches must print the banner and help
 * and make no remoting call. Good switches must reach the object published as ZipProcessor on TCP
 * port 9000, which is either the real service started by mono-service or an in-process recording
 * stub. With nothing listening there, the client must fail with a RemotingException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using Xunit;

namespace WinZipService.Tests
{
    // One class, so that the tests run one after another: the service always takes port 9000.
    public class WinZipServiceTests
    {
        private const string Help = "At this line you should show help to this application.";
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string[] GoodSwitches = { "/id:logs", "/if", "a.log", "b.log", "/od:reports", "/o:rep%.txt" };

        private static Process Start(string file, params string[] args)
        {
            // Each argument is quoted before joining, so an empty string still reaches the child
            // as one empty argument: ("/id:logs", "") becomes "/id:logs" "".
            var info = new ProcessStartInfo(file, string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Bin
            };
            return Process.Start(info);
        }

        private static (int Code, string Out, string Err) Client(params string[] args)
        {
            using (var client = Start("mono", new[] { Path.Combine(Bin, "WinZipServiceClient.exe") }.Concat(args).ToArray()))
            {
                // Standard error is drained asynchronously while standard output is read to its
                // end, so a full pipe on either stream cannot block the child.
                var err = client.StandardError.ReadToEndAsync();
                string output = client.StandardOutput.ReadToEnd();
                client.WaitForExit();
                return (client.ExitCode, output, err.Result);
            }
        }

        /// <summary>
        /// No service is listening during these calls, so any attempted call would surface as
        /// remoting text on standard error.
        /// </summary>
        private static void AssertNoCall((int Code, string Out, string Err) run)
        {
            Assert.Equal(0, run.Code);
            Assert.StartsWith("Copyright (C) 2010 Jan Novak", run.Out);
            Assert.Contains(Help, run.Out);
            Assert.DoesNotContain("Remoting", run.Err);
        }

        [Fact]
        public void ClientWithoutArgumentsShowsHelpAndContactsNothing()
        {
            AssertNoCall(Client());
        }

        [Theory]
        [InlineData("/x:1")]
        [InlineData("")]
        public void BadSwitchShowsHelpAndMakesNoCall(string bad)
        {
            AssertNoCall(Client("/id:logs", bad));
        }

        [Fact]
        public void ClientRunsZipProcessorOnTheService()
        {
            // The temp file is deleted at once, which leaves a unique path with no file at it for
            // mono-service to use as its lock file.
            string lockFile = Path.GetTempFileName();
            File.Delete(lockFile);
            using (var service = Start("mono-service", "--no-daemon", "-l:" + lockFile, Path.Combine(Bin, "WinZipService.exe")))
            {
                try
                {
                    // Waiting for this first line makes sure the service has started before its
                    // listener is inspected.
                    Assert.Equal("Press [ENTER] to exit.", service.StandardOutput.ReadLine());
                    var listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Where(e => e.Port == 9000).ToList();
                    Assert.NotEmpty(listeners);
                    // Every listener on port 9000 must be bound to a loopback address.
                    Assert.All(listeners, e => Assert.True(IPAddress.IsLoopback(e.Address), e.ToString()));
                    // ZipProcessor.Run returns false, and the client reports it.
                    var run = Client(GoodSwitches);
                    Assert.Equal(1, run.Code);
                    Assert.DoesNotContain(Help, run.Out);
                    Assert.Contains("The service reported a failure.", run.Out);
                    Assert.Equal("", run.Err);
                }
                finally
                {
                    // The service is killed and awaited, and its lock file is removed, so port
                    // 9000 and the lock path are free for later runs.
                    Process.GetProcessById(service.Id).Kill();
                    service.WaitForExit();
                    File.Delete(lockFile);
                }
            }
        }

        /// <summary>
        /// Stub that records the exact string the client sends; MarshalByRefObject lets it be
        /// published by reference.
        /// </summary>
        private class RecordingService : MarshalByRefObject, IWinZipService.IWinZipService
        {
            public string Args;
            public bool Run(string strArgs) { Args = strArgs; return true; }
        }

        [Fact]
        public void ClientPassesItsOptionsToRun()
        {
            // rejectRemoteRequests limits this channel to local connections, matching the loopback
            // check on the real service.
            var channel = new TcpServerChannel(new System.Collections.Hashtable { { "port", 9000 }, { "rejectRemoteRequests", true } }, null);
            ChannelServices.RegisterChannel(channel, false);
            var service = new RecordingService();
            // Published under the URI the client calls.
            RemotingServices.Marshal(service, "ZipProcessor");
            try
            {
                var run = Client(GoodSwitches);
                Assert.Equal(0, run.Code);
                // The client joins the switches with spaces and turns % into {0}, so "/o:rep%.txt"
                // arrives as "/o:rep{0}.txt".
                Assert.Equal("/id:logs /if a.log b.log /od:reports /o:rep{0}.txt", service.Args);
            }
            finally
            {
                // Disconnecting and unregistering release port 9000 for the other tests.
                RemotingServices.Disconnect(service);
                ChannelServices.UnregisterChannel(channel);
            }
        }

        [Fact]
        public void ClientFailsWithRemotingErrorWithoutService()
        {
            var run = Client(GoodSwitches);
            Assert.NotEqual(0, run.Code);
            Assert.Contains("System.Runtime.Remoting.RemotingException", run.Err);
        }

        [Fact]
        public void InstallerInstallsTheServiceUnderItsOwnName()
        {
            // Single fails unless exactly one ServiceInstaller is configured.
            var installer = new ProjectInstaller().Installers.OfType<ServiceInstaller>().Single();
            Assert.Equal(installer.ServiceName, new WinServiceZip().ServiceName);
        }
    }
}
