using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Aurora.Tests
{
    /// <summary>
    /// The wrapper starts a program with exactly the arguments given after its name (U1).
    /// </summary>
    public class UacWrapperTests
    {
        private static int RunWrapper(string arguments, string output)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uacwrapper.exe") + "\" " + arguments)
            {
                UseShellExecute = false,
            };
            start.EnvironmentVariables["UAC_TEST_OUTPUT"] = output;
            using (Process wrapper = Process.Start(start))
            {
                wrapper.WaitForExit(60000);
                return wrapper.ExitCode;
            }
        }

        [Fact]
        public void Wrapper_StartsTheProgramWithOnlyItsOwnArguments()
        {
            string folder = Path.Combine(Path.GetTempPath(), "uac-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "record.sh");
            string output = Path.Combine(folder, "args.txt");
            File.WriteAllText(script, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$UAC_TEST_OUTPUT.tmp\" && mv \"$UAC_TEST_OUTPUT.tmp\" \"$UAC_TEST_OUTPUT\"\n");
            Process.Start("chmod", "+x " + script).WaitForExit();

            Assert.Equal(0, RunWrapper(script + " alpha beta", output));
            for (int i = 0; i < 100 && !File.Exists(output); i++) Thread.Sleep(100);

            Assert.Equal(new[] { "alpha", "beta" }, File.ReadAllLines(output));

            Assert.Equal(0, RunWrapper("", output + ".none"));
            Thread.Sleep(500);
            Assert.False(File.Exists(output + ".none"));
            Directory.Delete(folder, true);
        }
    }
}
