/*
 * Builds a target builder from the command-line arguments and runs the post-build steps on it in
 * order: symbol table generation, the map file identifier, then the build result, whose files it
 * prints. Every C file directly inside the module folder becomes an application file, and there
 * are no frame files. Exit code 2 means bad arguments, 1 means any step threw an exception, and 0
 * means success.
 */
using System;
using System.IO;
using System.Linq;
using torneTec.Veos.Common.Components;
using torneTec.Veos.Common.Components.BuildManager.Internal;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.VeosCore;

namespace Example
{
    /// <summary>
    /// Does the host's part after a build: hands the component a target builder and runs its jobs.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Everything after the three positional arguments is an option. With fewer than three
            // arguments Skip just yields an empty list, so the length check below still catches
            // that case.
            var options = args.Skip(3).ToList();
            // Options are matched case-sensitively and may repeat. For example "mod Mod tsm msvc
            // codesize" passes, while "MSVC" or "size" prints the usage.
            if (args.Length < 3 || options.Except(new[] { "msvc", "coverage", "codesize" }).Any())
            {
                Console.WriteLine("usage: Example.exe <module folder> <module name> <tsm root> [msvc] [coverage] [codesize]");
                return 2;
            }

            // The host hands in full paths.
            string moduleDir = Path.GetFullPath(args[0]);
            // The build folder is always the build subfolder of the module folder, and both the
            // map identifier step and the build result step read from it.
            string buildDir = Path.Combine(moduleDir, "build");
            // The TSM root is process-wide static state, so it is set before any step runs.
            SimulatorCore.TsmRoot = args[2];
            var builder = new TargetBuilder
            {
                ModuleDir = moduleDir,
                ModuleName = args[1],
                TsmConfiguration = new TsmConfiguration
                {
                    DownloadFileExtension = ".dat", ExeFileExtension = ".exe", MapFileExtension = ".map",
                    LibFileExtension = ".lib", ObjFileExtension = ".obj",
                    Compiler = options.Contains("msvc") ? "MSVC" : "GCC"
                },
                CodeAnalysis = new CodeAnalysisSettings
                {
                    EnableCodeCoverageAnalysis = options.Contains("coverage"),
                    EnableCodeSizeAnalysis = options.Contains("codesize")
                },
                ApplicationFiles = Directory.GetFiles(moduleDir, "*.c")
                    .Select(f => new CodeFileDescriptor { Name = Path.GetFileName(f), FileFormat = CodeFileFormat.CFile }).ToList(),
                FrameFiles = new CodeFileDescriptor[0]
            };

            try
            {
                // A missing SDK does not stop the run: the lookup gives null, which is printed as
                // not found, and the steps below still run.
                Console.WriteLine("Windows SDK: " + (Parameters.SearchRegistry() ?? "not found"));
                Console.WriteLine("Build process: " + Parameters.CreateBuildProcess(builder).GetType().FullName);
                PostBuildHandler.CallSymbolTableParser(builder, Parameters.ParserEngineFactory(), "build");
                PostBuildHandler.SetMapFileIdentifier(builder, buildDir);
                var result = PostBuildHandler.CreateBuildResult(builder, buildDir);

                Console.WriteLine("Build result for " + result.TargetPlatform.Compiler + ":");
                Console.WriteLine("  download file:      " + result.DownloadFile.FullPath);
                Console.WriteLine("  executable file:    " + result.ExecutableFile.FullPath);
                Console.WriteLine("  map file:           " + result.MapFile.FullPath);
                Console.WriteLine("  symbol table file:  " + result.SymbolTableFile.FullPath);
                Console.WriteLine("  code size analysis: " + result.CodeSizeAnalysisFile.FullPath);
                foreach (var file in result.CustomFiles)
                {
                    Console.WriteLine("  custom file:        " + file.FullPath);
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }
    }
}
