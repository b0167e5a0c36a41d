/*
 * Service entry point that hands a WinServiceZip instance to the service control manager.
 */
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace WinZipService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new WinServiceZip()
			};
            // Blocks until the service stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
