/*
 * Declares the remoting contract: one call taking an argument string, returning success.
 */
namespace IWinZipService
{
    public interface IWinZipService
    {
        bool Run(string strArgs);
    }
}
