/*
 * Compiles every .cpp file under src with g++ through cmd.exe. TraceFiles fills the list that Main
 * quotes into one command line. Main throws g++'s error text on a nonzero exit code and otherwise
 * prints its output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Text;
namespace CppBuilder {
    class Program
    {
        static void Main(string[] args) {
            List <string> sources = new List<string>();
            TraceFiles("src/", ".cpp", sources);
            Console.WriteLine(string.Join("\t\n", sources.Prepend("Source :")));

            // Changing to the current directory's full path makes the relative src paths resolve,
            // and quoting each path allows spaces.
            ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe", $"/C cd \"{Path.GetFullPath("./")}\" && g++ {string.Join(" ", sources.Select(s => $"\"{s}\""))}") {
                RedirectStandardError = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };
            try {
            using (Process process = Process.Start(startInfo)) {
                    StringBuilder error = new StringBuilder();
                    do {

                        error.Append(process.StandardError.ReadLine() + "\n");
                    } while (!process.StandardError.EndOfStream);
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        throw new InvalidOperationException(error.ToString());
                    Console.WriteLine(process.StandardOutput.ReadToEnd());
            }
            }finally {
                // Waits for Enter whether the build succeeded or threw.
                Console.ReadLine();
            }
        }
        /// <summary>
        /// Files in subfolders are added before the folder's own files, and the extension match is
        /// exact, so ".CPP" files are skipped.
        /// </summary>
        static void TraceFiles(string path, string extension, List<string> files) {
            foreach(string folder in Directory.GetDirectories(path)) {
                TraceFiles(folder, extension, files);
            }
            files.AddRange(Directory.GetFiles(path).Where(f => Path.GetExtension(f) == extension));
        }
    }
}
