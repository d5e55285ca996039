using System;
using System.Diagnostics;

namespace uacwrapper
{
    class Program
    {
        static void Main(string[] args)
        {
            ProcessStartInfo startInfo = null;

            if (args.Length > 0)
            {
                startInfo = new ProcessStartInfo();
                try
                {
                    startInfo.Verb = "runas";
                    startInfo.FileName = args[0];
                    startInfo.UseShellExecute = true;

                    foreach (String arg in Environment.GetCommandLineArgs())
                    {
                        startInfo.Arguments += arg + " ";
                    }
                    Process.Start(startInfo);
                }
                catch (Exception)
                {
                   
                }


            }
            
        }
    }
}
