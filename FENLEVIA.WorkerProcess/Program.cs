/*
 * Deletes one file named on the command line, as a console worker. Main splits the first argument
 * on '|' into a path and an account name, passes the path to DeletePhysicalFile, and turns the
 * outcome into an exit code: -1 when arguments are missing or the deletion returns normally, 0
 * when an exception escapes.
 */
using System;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;

namespace FENLEVIA.WorkerProcess
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length <= 0)
            {
                return -1;
            }

            try
            {
                string[] vals = args[0].Split('|');

                // An argument such as "C:\data\a.txt|user" yields two parts, while one with no '|'
                // yields a single part and exits with -1.
                if (vals.Length < 2)
                {
                    return -1;
                }

                string physicalName = vals[0];
                string accountName = vals[1];

                try
                {
                    Console.WriteLine("Deleting file " + physicalName + "...");
                    Console.WriteLine("");
                    DeletePhysicalFile(physicalName);
                }
                catch (Exception exc)
                {
                    // On failure the message is shown and the process waits on Console.Read for
                    // input before exiting with 0.
                    Console.Write(exc.Message);
                    Console.WriteLine("");
                    Console.WriteLine("Press any key to continue");
                    Console.Read();
                    return 0;
                }

                return -1;
            }
            catch
            {
                return 0;
            }
        }

        private static void DeletePhysicalFile(string physicalName)
        {
            FileInfo fileInfo = null;
            try
            {
                // FileInfo.Delete does not throw when the file is absent, so a missing path also
                // ends in -1.
                fileInfo = new FileInfo(physicalName);
                fileInfo.Delete();
            }
            catch (ArgumentException argExc)
            {
                throw argExc;
            }
            catch (IOException ioExc)
            {
                throw ioExc;
            }
            catch (UnauthorizedAccessException accessExc)
            {
                throw accessExc;
            }
            catch (SecurityException secExc)
            {
                throw secExc;
            }
            finally
            {
                fileInfo = null;
            }
        }
    }
}
