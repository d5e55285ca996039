using System;
using System.Diagnostics;
using System.Linq;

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

                    foreach (String arg in args.Skip(1))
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
