/*
 * Windows service that, on start, opens a TCP remoting server channel on port 9000 and publishes
 * ZipProcessor at the URI "ZipProcessor". The constructor's InitializeComponent call creates the
 * container that Dispose later releases.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting;

namespace WinZipService
{
    public class WinServiceZip : ServiceBase
    {

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "WinZipService";
        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        public WinServiceZip()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            Hashtable channelProperties = new Hashtable();
            channelProperties["port"] = 9000;
            // This setting makes the channel accept connections only from the local machine.
            channelProperties["rejectRemoteRequests"] = true;
            TcpServerChannel serverChannel = new TcpServerChannel(channelProperties, null);
            ChannelServices.RegisterChannel(serverChannel);

            // In SingleCall mode, each remote call gets a fresh ZipProcessor, so no state carries
            // over between calls.
            WellKnownServiceTypeEntry serviceEntry = new WellKnownServiceTypeEntry(typeof(ZipProcessor), "ZipProcessor", WellKnownObjectMode.SingleCall);
            RemotingConfiguration.RegisterWellKnownServiceType(serviceEntry);
            Console.WriteLine("Press [ENTER] to exit.");
            Console.ReadLine();
        }

        protected override void OnStop()
        {
        }
    }
}
