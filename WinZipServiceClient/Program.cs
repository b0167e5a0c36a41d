/*
 * Parses command-line switches into static settings, then passes them as one argument string to a
 * zip-processing service reached over .NET Remoting TCP. Main runs the parser first, and only on
 * success registers a client channel, gets a proxy at localhost port 9000 and calls Run, which
 * turns a false result into exit code 1. The static fields are the shared state: the parser fills
 * them and Main reads them back to rebuild the switch string.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using IWinZipService;

namespace WinZipServiceClient
{
    class Program
    {
        private static String logFolder = String.Empty;
        private static String reportFolder = String.Empty;
        /// <summary>
        /// Kept when no /o: switch is given; otherwise replaced by that switch's value.
        /// </summary>
        private static String reportFile = "report.txt";
        private static List<String> logFiles = new List<String>(5);

        private static void ShowCopyright()
        {
            Console.WriteLine("Copyright (C) 2010 Jan Novak, Copyright (C) 2000-2010 Garvotix");
        }

        private static void ShowHelp()
        {
            Console.WriteLine("At this line you should show help to this application.");
        }

        /// <summary>
        /// Returns false on an unknown switch or any exception, but keeps scanning after an unknown
        /// switch, so later valid switches still set their fields.
        /// </summary>
        private static Boolean CmdLineAnalyser(String[] args)
        {
            Boolean ResultCmdAnalysis = true;

            String prev = String.Empty;

            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string what = args[i];
                    int indexOfSep = what.IndexOf(':');
                    if (indexOfSep == -1)
                    {
                        // A switch without a colon, like "/if", uses its whole length as the end
                        // of its name. A bare word that follows /if is taken as a log file name.
                        indexOfSep = what.Length;

                        if (!(String.IsNullOrEmpty(prev)))
                        {
                            if (prev.CompareTo("if") == 0)
                            {
                                //somefile.log
                                logFiles.Add(what);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Any argument containing a colon ends a file list started by /if.
                        prev = String.Empty;
                    }

                    //id:log, if:log
                    String current = what.Substring(1, indexOfSep - 1);

                    // The first character is dropped as the switch sign, and only the first colon
                    // splits name from value. For "/id:C:\logs" the colon is at index 3, so the
                    // name is "id" and the value is "C:\logs". An empty argument makes Substring
                    // throw, which is caught below as a failure.
                    switch (current)
                    {
                        case "id": //id:
                            logFolder = what.Substring(indexOfSep + 1, what.Length - (indexOfSep + 1));
                            break;

                        case "if":  //if:
                            prev = "if";
                            break;

                        case "od": //od:
                            reportFolder = what.Substring(indexOfSep + 1, what.Length - (indexOfSep + 1));
                            break;

                        case "o":   //o:
                            reportFile = what.Substring(indexOfSep + 1, what.Length - (indexOfSep + 1));
                            // "/o:rep%.txt" becomes "rep{0}.txt", a format placeholder.
                            reportFile = reportFile.Replace("%", "{0}");
                            break;

                        default:
                            ResultCmdAnalysis = false;
                            break;
                    }
                }
            }
            catch (FormatException fex)
            {
                Console.WriteLine("String Formating Error occured: {0}",fex.ToString());
                ResultCmdAnalysis = false;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Common Error Occured: {0}", ex.ToString());
                ResultCmdAnalysis = false;
            }
            

            return ResultCmdAnalysis;
        }


        [STAThread]
        static void Main(string[] args)
        {
            ShowCopyright();

            if ((args.Length == 0) || (!CmdLineAnalyser(args)))
            {
                ShowHelp();
                return;
            }

            TcpClientChannel channel = new TcpClientChannel();
            ChannelServices.RegisterChannel(channel);

            IWinZipService.IWinZipService WinZipService = (IWinZipService.IWinZipService)Activator.GetObject(
             typeof(IWinZipService.IWinZipService),
             "tcp://localhost:9000/ZipProcessor");
                       
            // Rebuilds the switches in the form the parser accepts, with the log file names joined
            // by spaces after a colon-less /if.
            String strArgs = String.Format("/id:{0} /if {1} /od:{2} /o:{3}", logFolder, String.Join(" ", logFiles.ToArray()), reportFolder, reportFile);
            if (!WinZipService.Run(strArgs))
            {
                Console.WriteLine("The service reported a failure.");
                Environment.ExitCode = 1;
            }

            return;
        }
    }
}
