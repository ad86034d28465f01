/*
 * Tests the post-build handler, the registry lookup and message output, each test in its own
 * throwaway folder. Each instance makes a unique temp root with module/build inside it, points the
 * TSM root at root/tsm and redirects standard output into a StringWriter. Dispose restores the
 * output and deletes the root. Assertions check both the files left in the build folder and the
 * message lines captured from output, which show severity, module, the three numbers, the dialog
 * format and the parameters. Parallel runs are off because the captured output, TsmRoot, the
 * registry and Parameters are shared by every test.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using torneTec.Veos.Common.Components;
using torneTec.Veos.Common.Components.BuildManager.Internal;
using torneTec.Veos.Common.Components.BuildManager.Messages;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser.Exceptions;
using torneTec.Veos.Common.Libraries.VeosCore;
using Xunit;

// The tests share standard output, SimulatorCore.TsmRoot, the registry and Parameters.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BuildManager.Tests
{
    public class PostBuildHandlerTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps each test's files apart, since xUnit creates a new
        /// instance for every test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "bm-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string moduleDir;
        private readonly string buildDir;
        private readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Console.Out is saved before the constructor redirects it, so Dispose can put the
        /// original writer back.
        /// </summary>
        private readonly TextWriter console = Console.Out;
        /// <summary>
        /// The builder holds this same object, so a test that changes Compiler here changes it for
        /// the builder too.
        /// </summary>
        private readonly TsmConfiguration configuration = new TsmConfiguration
        {
            DownloadFileExtension = ".dat", ExeFileExtension = ".exe", MapFileExtension = ".map",
            LibFileExtension = ".a", ObjFileExtension = ".o", Compiler = "GCC"
        };
        private readonly CodeAnalysisSettings analysis = new CodeAnalysisSettings();
        private readonly TargetBuilder builder;

        public PostBuildHandlerTests()
        {
            moduleDir = Path.Combine(root, "module");
            buildDir = Path.Combine(moduleDir, "build");
            Directory.CreateDirectory(buildDir);
            // Each test points the static TSM root at its own folder, so identifier files written
            // under root/tsm/SimFiles/<compiler> are the ones the tests create.
            SimulatorCore.TsmRoot = Path.Combine(root, "tsm");
            builder = new TargetBuilder
            {
                TsmConfiguration = configuration, CodeAnalysis = analysis, ModuleDir = moduleDir, ModuleName = "Mod",
                ApplicationFiles = new[] { new CodeFileDescriptor { Name = "app.c", FileFormat = CodeFileFormat.CFile } },
                FrameFiles = new[] { new CodeFileDescriptor { Name = "frame.c", FileFormat = CodeFileFormat.CFile } }
            };
            // Output is redirected last, so every later Console write, submitted messages
            // included, lands in output.
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            // The recursive delete removes everything a test created, including the registry
            // folder the SDK test points its environment variable at.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Creates any missing parent folders, writes the text and returns the path so the caller
        /// can keep it for assertions. The default content "x" makes the file non-empty.
        /// </summary>
        private string Write(string path, string content = "x")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        private string Build(string fileName) => Path.Combine(buildDir, fileName);

        /// <summary>
        /// Writes the four files a regular build of module Mod is expected to leave: download,
        /// executable and map file from the configured extensions, plus the symbol table as .xml.
        /// </summary>
        private void WriteArtifacts()
        {
            foreach (var extension in new[] { ".dat", ".exe", ".map", ".xml" })
            {
                Write(Build("Mod" + extension));
            }
        }

        [Fact]
        public void RegularBuildResultNamesArtifactsAndCollectsCustomFiles()
        {
            WriteArtifacts();
            Write(Build("Mod.csi"));
            var pdb = Write(Build("Mod.pdb"));
            var buildMon = Write(Build("MON.sym"));
            var moduleMon = Write(Path.Combine(moduleDir, "MON.sym"));
            // Compiler is set in lowercase with coverage on, and custom files are still expected,
            // so the compiler name must match regardless of case.
            configuration.Compiler = "msvc";
            analysis.EnableCodeCoverageAnalysis = true;

            var result = PostBuildHandler.CreateBuildResult(builder, buildDir);

            Assert.Equal(Build("Mod.dat"), result.DownloadFile.FullPath);
            Assert.Equal(Build("Mod.exe"), result.ExecutableFile.FullPath);
            Assert.Equal(Build("Mod.map"), result.MapFile.FullPath);
            Assert.Equal(Build("Mod.xml"), result.SymbolTableFile.FullPath);
            Assert.Equal("msvc", result.TargetPlatform.Compiler);
            // In a regular build, a leftover code size information file is expected to be deleted.
            Assert.False(File.Exists(Build("Mod.csi")));
            // Both sides are sorted, so the order in which custom files are found doesn't matter.
            // MON.sym is expected from both the build folder and the module folder, plus the pdb.
            Assert.Equal(new[] { buildMon, moduleMon, pdb }.OrderBy(p => p), result.CustomFiles.Select(f => f.FullPath).OrderBy(p => p));
        }

        [Fact]
        public void RegularBuildWithoutMsvcOrCoverageHasNoCustomFiles()
        {
            WriteArtifacts();
            Write(Build("Mod.pdb"));
            Write(Build("MON.sym"));

            // These are the same kind of files as above, but with GCC and coverage off no custom
            // files are expected.
            Assert.Empty(PostBuildHandler.CreateBuildResult(builder, buildDir).CustomFiles);
        }

        [Fact]
        public void CodeSizeBuildResultIsTheCodeSizeInformationFile()
        {
            var csi = Write(Build("Mod.csi"));
            // Only the .csi file exists: a code size build is expected to need none of the
            // download, executable or map files.
            analysis.EnableCodeSizeAnalysis = true;

            var result = PostBuildHandler.CreateBuildResult(builder, buildDir);

            Assert.Equal(csi, result.CodeSizeAnalysisFile.FullPath);
            // The found file is expected in an info message with code 25, passed as a file
            // parameter and so printed with the "file" prefix.
            Assert.Contains("Info BuildManager 99-1100-25 [CustomDialog, Toast]: file \"" + csi + "\"", output.ToString());
        }

        [Fact]
        public void CodeSizeBuildWithoutCodeSizeInformationFileFails()
        {
            analysis.EnableCodeSizeAnalysis = true;

            // Without Mod.csi, the handler is expected to report error 24 and then throw with
            // FileName set to the missing path.
            var e = Assert.Throws<FileNotFoundException>(() => PostBuildHandler.CreateBuildResult(builder, buildDir));

            Assert.Equal(Build("Mod.csi"), e.FileName);
            Assert.Contains("Error BuildManager 99-1100-24", output.ToString());
        }

        [Fact]
        public void UnreadableArtifactIsReportedAndRethrown()
        {
            WriteArtifacts();
            // Removing only the map file checks that a missing artifact gives warning 39 naming
            // that file, followed by the same exception type.
            File.Delete(Build("Mod.map"));

            Assert.Throws<FileNotFoundException>(() => PostBuildHandler.CreateBuildResult(builder, buildDir));

            Assert.Contains("Warning BuildManager 99-1100-39 [CustomDialog, Toast]: file \"" + Build("Mod.map") + "\"", output.ToString());
        }

        [Fact]
        public void SymbolTableIsWrittenBesideTheDownloadFile()
        {
            Write(Build("Mod.dat"));

            // Only Mod.dat exists. The symbol table is expected at Mod.xml and must list both
            // app.c and frame.c, so the parser has to receive both the application files and the
            // frame files.
            PostBuildHandler.CallSymbolTableParser(builder, Parameters.ParserEngineFactory(), "build");

            var symbolTable = File.ReadAllText(Build("Mod.xml"));
            Assert.Contains("Name=\"app.c\"", symbolTable);
            Assert.Contains("Name=\"frame.c\"", symbolTable);
            Assert.Contains("GENERATING SYMBOL TABLE", output.ToString());
        }

        [Fact]
        public void SymbolTableIsSkippedInCodeSizeBuild()
        {
            Write(Build("Mod.dat"));
            analysis.EnableCodeSizeAnalysis = true;

            PostBuildHandler.CallSymbolTableParser(builder, Parameters.ParserEngineFactory(), "build");

            Assert.False(File.Exists(Build("Mod.xml")));
            Assert.Contains("GENERATION OF SYMBOLTABLE SKIPPED", output.ToString());
        }

        [Fact]
        public void SymbolTableParserErrorsAreReportedAndRethrown()
        {
            // First case: with no download file the parser throws FileNotFoundException, reported
            // as error 1. Second case: an empty download file gives SymbolParserFailedException,
            // reported as error 2 with the exception message as its quoted parameter.
            Assert.Throws<FileNotFoundException>(() => PostBuildHandler.CallSymbolTableParser(builder, Parameters.ParserEngineFactory(), "build"));
            Assert.Contains("Error Builder 99-1000-1", output.ToString());

            Write(Build("Mod.dat"), string.Empty);
            var e = Assert.Throws<SymbolParserFailedException>(() => PostBuildHandler.CallSymbolTableParser(builder, Parameters.ParserEngineFactory(), "build"));
            Assert.Contains("Error Builder 99-1000-2 [CustomDialog, Toast]: \"" + e.Message + "\"", output.ToString());
        }

        [Fact]
        public void MapFileGetsTheIdentifierHeader()
        {
            // The identifier file ends in a blank line. The expected map text is "ID=1\n", then
            // the old content "X", then Environment.NewLine.
            Write(Path.Combine(root, "tsm", "SimFiles", "GCC", "tsmIdentifier.MAP"), "ID=1\r\n\r\n");
            Write(Build("Mod.map"), "X");

            PostBuildHandler.SetMapFileIdentifier(builder, buildDir);

            Assert.Equal("ID=1\nX" + Environment.NewLine, File.ReadAllText(Build("Mod.map")));
            // The original map content is expected to be kept in Mod.map.bak.
            Assert.Equal("X", File.ReadAllText(Build("Mod.map.bak")));

            // A map file that can't be read is left as it is.
            using (new FileStream(Build("Mod.map"), FileMode.Open, FileAccess.Read, FileShare.None))
            {
                // FileShare.None locks the map file, so this call is expected to give warning 30
                // and leave the file unchanged instead of throwing.
                PostBuildHandler.SetMapFileIdentifier(builder, buildDir);
            }
            Assert.Equal("ID=1\nX" + Environment.NewLine, File.ReadAllText(Build("Mod.map")));
            Assert.Contains("Warning BuildManager 99-1100-30", output.ToString());
        }

        [Fact]
        public void MapFileStaysWithoutIdentifierFile()
        {
            Write(Build("Mod.map"), "X");

            PostBuildHandler.SetMapFileIdentifier(builder, buildDir);

            // Without tsmIdentifier.MAP under SimFiles/GCC, no header is added and no backup is
            // made.
            Assert.Equal("X", File.ReadAllText(Build("Mod.map")));
            Assert.False(File.Exists(Build("Mod.map.bak")));
        }

        [Fact]
        public void WindowsSdkIsLookedUpInTheRegistry()
        {
            // Under Mono this variable moves the registry into a folder below root, so the test
            // writes no shared registry there.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            const string keyName = @"SOFTWARE\Microsoft\Microsoft SDKs\Windows\v10.0";
            using (var hklm = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // Three cases follow: no key gives null and warning 41; a folder that does not
                // exist gives null and error 40 with the folder as parameter; an existing folder
                // is returned as is.
                Assert.Null(Parameters.SearchRegistry());
                Assert.Contains("Warning BuildManager 99-1100-41", output.ToString());

                var missing = Path.Combine(root, "missing");
                using (var key = hklm.CreateSubKey(keyName))
                {
                    key.SetValue("InstallationFolder", missing);
                }
                Assert.Null(Parameters.SearchRegistry());
                Assert.Contains("Error BuildManager 99-1100-40 [CustomDialog, Toast]: \"" + missing + "\"", output.ToString());

                using (var key = hklm.CreateSubKey(keyName))
                {
                    key.SetValue("InstallationFolder", moduleDir);
                }
                Assert.Equal(moduleDir, Parameters.SearchRegistry());
                // The key is removed so that a later run starts without it.
                hklm.DeleteSubKeyTree(keyName);
            }
        }

        [Fact]
        public void SubmittedMessageShowsItsFieldsAndParametersInOrder()
        {
            // Parameters print in the order they were added: a file parameter unquoted with a
            // "file" prefix, and strings in quotes. A null string prints as empty quotes, because
            // string concatenation turns null into an empty string.
            new CodeFileInvalidFormatMessage(MessageParameter.EncodeFileInformation("app.c"), "CFile").Submit();
            new NoCompilerRootFoundMessage("GCC", null).Submit();

            Assert.Equal("Warning BuildManager 99-1100-37 [CustomDialog, Toast]: file \"app.c\", \"CFile\"" + Environment.NewLine +
                         "Error BuildManager 99-1100-34 [CustomDialog, Toast]: \"GCC\", \"\"" + Environment.NewLine, output.ToString());
        }
    }
}
