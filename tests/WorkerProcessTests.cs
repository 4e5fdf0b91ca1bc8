/*
 * Runs the worker executable as a child process with one quoted argument. It then checks the exit
 * status and whether the file named in that argument was deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace PhotoDeduplicator.Tests
{
    public class WorkerProcessTests
    {
        // Started the way Deduplicator starts it: the exe beside the others, the argument quoted.
        static int RunWorker(string argument)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FENLEVIA.WorkerProcess.exe"), "\"" + argument + "\"");
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            using (Process worker = Process.Start(startInfo))
            {
                // Standard output is drained before waiting, so the worker cannot block on a full
                // pipe.
                worker.StandardOutput.ReadToEnd();
                worker.WaitForExit();
                return worker.ExitCode;
            }
        }

        [Fact]
        public void DeletesTheFileNamedBeforeTheBarAndExitsWithMinusOne()
        {
            string file = Path.GetTempFileName();
            Assert.Equal(255, RunWorker(file + "|someone"));
            // Path.GetTempFileName created the file, so its absence afterwards shows that the
            // worker deleted it.
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void DeletesNothingWithoutTheBar()
        {
            string file = Path.GetTempFileName();
            Assert.Equal(255, RunWorker(file));
            Assert.True(File.Exists(file));
            File.Delete(file);
        }
    }
}
