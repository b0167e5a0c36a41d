/*
 * Remotable IWinZipService implementation whose Run does not use its argument and returns false on
 * every call.
 */
using System;
using System.ServiceProcess;
using IWinZipService;

namespace WinZipService
{
    public class ZipProcessor : MarshalByRefObject, IWinZipService.IWinZipService
    {
        public ZipProcessor()
        {
        }
        public bool Run(string strArgs)
        {
            return false;
        }      
    }
}
