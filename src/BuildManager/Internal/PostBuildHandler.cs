using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Text;
using torneTec.Veos.Common.Components.BuildManager.Messages;
using torneTec.Veos.Common.Libraries.BuilderCore;
using torneTec.Veos.Common.Libraries.BuilderCore.IO;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.BuilderTypes;
using torneTec.Veos.Common.Libraries.BuilderTypes.Build;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.BuilderTypes.Messages;
using torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser;
using torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser.Exceptions;
using torneTec.Veos.Common.Libraries.VeosCore;
using torneTec.Veos.Common.Libraries.VeosCore.IO;

namespace torneTec.Veos.Common.Components.BuildManager.Internal
{
    /// <summary>
    /// Provides all tools to handle the post build actions needed after the build.
    /// E.g. symbol table parsing and map file customization.
    /// </summary>
    internal static class PostBuildHandler
    {
        /// <summary>
        /// Code Size Information file extension.
        /// </summary>
        private const string CodeSizeInformationFileExtension = ".csi";

        /// <summary>
        /// The backup file extension.
        /// </summary>
        private const string BackupFileExtension = ".bak";

        /// <summary>
        /// The symbol table build result file extension.
        /// </summary>
        private const string SymbolTableFileExtension = ".xml";

        /// <summary>
        /// The Code Coverage generated files search pattern.
        /// </summary>
        private const string CodeCoverageFilesSearchPattern = "MON.sym";

        /// <summary>
        /// MSVC compiler identifier.
        /// </summary>
        private const string MicrosoftCompilerName = "MSVC";

        /// <summary>
        /// The MSVC compiler generated debugging symbols search pattern.
        /// </summary>
        private const string MsvcDbgSymbolsSearchPattern = "*.pdb";

        /// <summary>
        /// Creates a build result used within post build processing.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        /// <returns>The created build result.</returns>
        public static IBuildResult CreateBuildResult(ITargetBuilder targetBuilder, String buildDataDirectory)
        {
            // This must run first. In a code size analysis build it throws FileNotFoundException
            // when the ".csi" file is missing. Otherwise it deletes a stale ".csi" so later steps
            // never see one left by an earlier analysis build.
            CheckCodeSizeInformationFile(targetBuilder, buildDataDirectory);

            BuildResult result = new BuildResult()
                                 {
                                     DownloadFile =
                                         new FileDescriptorBase(GetTargetFileName(targetBuilder,
                                                                                  targetBuilder.TsmConfiguration.
                                                                                      DownloadFileExtension,
                                                                                  buildDataDirectory)),
                                     ExecutableFile = new FileDescriptorBase(GetTargetFileName(targetBuilder,
                                                                                               targetBuilder.
                                                                                                   TsmConfiguration.
                                                                                                   ExeFileExtension,
                                                                                               buildDataDirectory)),
                                     MapFile = new FileDescriptorBase(GetTargetFileName(targetBuilder,
                                                                                        targetBuilder.TsmConfiguration.
                                                                                            MapFileExtension,
                                                                                        buildDataDirectory)),
                                     SymbolTableFile = new FileDescriptorBase(GetSymbolTableFileName(targetBuilder,
                                                                                                     buildDataDirectory)),
                                     TargetPlatform = new BuildTargetPlatform(targetBuilder.TsmConfiguration)
                                 };

            HandleTargetSimulationModule(result, targetBuilder.TsmConfiguration, buildDataDirectory);

            HandleCodeAnalysisSettings(result, targetBuilder, buildDataDirectory);

            // In a code size analysis build only the ".csi" result exists, so exactly one branch
            // applies per build.
            if (!targetBuilder.CodeAnalysis.EnableCodeSizeAnalysis)
            {
                // The following files will not be available during a Code Size Analysis build. Therefore check access permissions only in case of a regular build.
                AssertFileCanBeRead(result.DownloadFile);
                AssertFileCanBeRead(result.ExecutableFile);
                AssertFileCanBeRead(result.MapFile);
                AssertFileCanBeRead(result.SymbolTableFile);
            }
            else
            {
                // CodeSizeAnalysisFile is always assigned in HandleCodeAnalysisSettings, so this
                // check never hits the null shortcut. A missing ".csi" has already thrown earlier.
                AssertFileCanBeRead(result.CodeSizeAnalysisFile);
            }

            return result;
        }

        /// <summary>
        /// Calls 3rd party symbol table parser.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="parser">The 3rd party symbol table parser.</param>
        /// <param name="workingDirectory">The working directory.</param>
        public static void CallSymbolTableParser(ITargetBuilder targetBuilder, ISymbolTableParser parser, String workingDirectory)
        {
            // No symbol table is produced in a code size analysis build, which matches
            // CreateBuildResult not checking the symbol table file in that mode.
            if (targetBuilder.CodeAnalysis.EnableCodeSizeAnalysis)
            {
                Libraries.BuilderCore.BuilderCore.Default.WriteLineToOutput("GENERATION OF SYMBOLTABLE SKIPPED", true);
                return;
            }

            Libraries.BuilderCore.BuilderCore.Default.WriteLineToOutput("GENERATING SYMBOL TABLE", true);

            try
            {
                // A relative directory gets a leading "." segment unless it already starts with a
                // dot. For example, "build" becomes ".\build", and the combine below yields
                // "<ModuleDir>\.\build\<ModuleName><DownloadFileExtension>". A rooted directory
                // makes Path.Combine ignore ModuleDir entirely.
                if (!Path.IsPathRooted(workingDirectory) && !workingDirectory.StartsWith("."))
                {
                    workingDirectory = Path.Combine(".", workingDirectory);
                }

                // The parser runs in the module directory, not in the working directory resolved
                // above; that directory only locates the download file.
                parser.WorkingDirectory = targetBuilder.ModuleDir;
                parser.ParseSymbolTable(new FileDescriptorBase(GetTargetFileName(targetBuilder,
                                                                                  targetBuilder.TsmConfiguration.
                                                                                      DownloadFileExtension,
                                                                                  Path.Combine(targetBuilder.ModuleDir,
                                                                                               workingDirectory))), targetBuilder.TsmConfiguration,
                                                 targetBuilder.ApplicationFiles.Union(targetBuilder.FrameFiles));
            }
            catch (FileNotFoundException)
            {
                // A missing parser executable or input surfaces as FileNotFoundException. The
                // message is submitted and the exception rethrown with its original stack.
                new SymbolTableParserNotFound().Submit();
                throw;
            }
            catch (SymbolParserFailedException e)
            {
                // The parser's own message is forwarded to the message system before rethrowing.
                new SymbolTableParserFailed(e.Message).Submit();
                throw;
            }
        }

        /// <summary>
        /// Prepends the TSM specific identifier map file, if available, to the map file created by the build.
        /// </summary>
        /// <param name="targetBuilder">Defines the contextual information about the page and the page stimuli
        /// targets being built.</param>
        /// <param name="mapFileTargetDirectory">Defines the target path, where the merged map file should be written into.</param>
        internal static void SetMapFileIdentifier(ITargetBuilder targetBuilder, String mapFileTargetDirectory)
        {
            var tmdAccess = TargetModulesDirectoryAccess.GetInstance(SimulatorCore.TsmRoot);
            var tsmDir = tmdAccess.SimFiles.GetTsmSimFilesSpecificDirectory(targetBuilder.TsmConfiguration);
            // The identifier file name is matched case-insensitively in the TSM-specific sim files
            // directory. FirstOrDefault gives null when it is absent.
            var customMapFile = tsmDir.ListFiles(file => String.Equals(file.Name, "TsmIdentifier.map", StringComparison.InvariantCultureIgnoreCase))
                              .FirstOrDefault();

            // Without an identifier file the build's map file is left exactly as produced.
            if (customMapFile != null && customMapFile.Exists)
            {
                MergeMapFiles(targetBuilder, customMapFile.FullPath, mapFileTargetDirectory);
            }
        }

        /// <summary>
        /// Adds the source files.
        /// </summary>
        /// <param name="fileNames">The file names.</param>
        /// <param name="tsm">The TSM.</param>
        /// <param name="path">The path.</param>
        /// <param name="fileGroups">The code files to add.</param>
        private static void AddSourceFiles(ArrayList fileNames, ITsmConfiguration tsm, string path, IEnumerable<ICodeFileDescriptor> fileGroups)
        {
            foreach (var fileDesc in fileGroups)
            {
                if (fileDesc.FileFormat == CodeFileFormat.CFile ||
                    fileDesc.FileFormat == CodeFileFormat.OFile ||
                    fileDesc.FileFormat == CodeFileFormat.LibFile)
                {
                    String extension = GetFileExtension(fileDesc.FileFormat, tsm);

                    if (fileDesc.FileFormat == CodeFileFormat.LibFile)
                    {
                        String fileName = Path.GetFileNameWithoutExtension(fileDesc.Name) ?? String.Empty;
                        if (fileName.StartsWith("dsfxp", StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue; // filter fxplib libraries
                        }
                    }

                    if (fileDesc.Name.EndsWith(extension))
                    {
                        fileNames.Add(path + fileDesc.Name.Replace(extension, String.Empty));
                    }
                    else
                    {
                        fileNames.Add(path + fileDesc.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Asserts the file can be read.
        /// If it fails the exception is rethrown after submitting a message.
        /// </summary>
        /// <param name="fileDescriptor">The file descriptor.</param>
        private static void AssertFileCanBeRead(IFileDescriptor fileDescriptor)
        {
            if (fileDescriptor == null)
            {
                // nothing to check
                return;
            }

            try
            {
                // Opening with ReadData and FileShare.Read is the whole check. It fails if the
                // file is missing, access is denied, or another process still holds it open for
                // writing.
                using (
                    Stream fs = new FileStream(fileDescriptor.FullPath, FileMode.Open, FileSystemRights.ReadData, FileShare.Read,
                                               4096, FileOptions.None))
                {
                    fs.Seek(0, SeekOrigin.Begin);
                    fs.Close();
                }
            }
            catch (Exception)
            {
                // Any failure is reported with the file path and then rethrown, so
                // CreateBuildResult stops at the first unreadable artifact.
                new NoReadFilePermissionOnBuildArtifactMessage(MessageParameter.EncodeFileInformation(fileDescriptor.FullPath)).Submit();
                throw;
            }
        }

        /// <summary>
        /// Backups the file.
        /// </summary>
        /// <param name="targetBuilder">Defines the contextual information about the page and the page stimuli
        /// targets being built.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>True if the backup was created; otherwise false.</returns>
        private static bool BackupFile(ITargetBuilder targetBuilder, String filePath)
        {
            try
            {
                String backupFilePath = filePath + BackupFileExtension;
                if (File.Exists(backupFilePath))
                {
                    // File.Move throws if the destination already exists, so a backup left by an
                    // earlier run must go first.
                    File.Delete(backupFilePath);
                }

                File.Move(filePath, backupFilePath);
            }
            catch (Exception)
            {
                // the method only gets called when actually customizing the map file; thus this message
                // should stay here
                new MapFileCustomizationFailedMessage(targetBuilder.ModuleName).Submit();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the code size information file.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        private static void CheckCodeSizeInformationFile(ITargetBuilder targetBuilder, String buildDataDirectory)
        {
            if (targetBuilder.CodeAnalysis.EnableCodeSizeAnalysis)
            {
                String csInfoFilePath = GetCodeSizeInformationFileName(targetBuilder, buildDataDirectory);
                // A code size analysis build that produced no ".csi" is treated as failed. The
                // message is submitted before the exception so the user sees the reason.
                if (!File.Exists(csInfoFilePath))
                {
                    new CodeSizeInformationFileNotFoundMessage().Submit();

                    // The missing path is passed as FileName so handlers can report which file was
                    // expected.
                    throw new FileNotFoundException("Code Size Information file was not found.", csInfoFilePath);

                }
                else
                {
                    new CodeSizeInformationGeneratedMessage(csInfoFilePath).Submit();

                    Libraries.BuilderCore.BuilderCore.Default.WriteLineToOutput(
                        "Code Size Information file generated successfully..." + Environment.NewLine, true);
                }
            }
            else
            {
                // Cleanup existing files.
                String csInfoFilePath = GetCodeSizeInformationFileName(targetBuilder, buildDataDirectory);
                if (File.Exists(csInfoFilePath))
                {
                    try
                    {
                        // A delete failure is logged with its reason and rethrown, which aborts
                        // CreateBuildResult before any result is built.
                        File.Delete(csInfoFilePath);
                    }
                    catch (Exception ex)
                    {
                        Libraries.BuilderCore.BuilderCore.Default.WriteLineToOutput(string.Format(
                            "Unable to delete file {0}. Reason: {1}", csInfoFilePath, ex.Message), true);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the name of the code size information file.
        /// </summary>
        /// <param name="targetBuilder">The Target Builder.</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        private static string GetCodeSizeInformationFileName(ITargetBuilder targetBuilder, String buildDataDirectory)
        {
            return GetTargetFileName(targetBuilder, CodeSizeInformationFileExtension, buildDataDirectory);
        }

        /// <summary>
        /// Gets the file extension of the specified file type.
        /// </summary>
        /// <param name="type">The file type to get extension for.</param>
        /// <param name="configuration">The TSM configuration.</param>
        /// <returns>File extension of the specified file type.</returns>
        private static String GetFileExtension(CodeFileFormat type, ITsmConfiguration configuration)
        {
            String extension = String.Empty;
            switch (type)
            {
                case CodeFileFormat.HFile:
                    extension = ".h";
                    break;
                case CodeFileFormat.CFile:
                    extension = ".c";
                    break;
                case CodeFileFormat.LibFile:
                    extension = configuration.LibFileExtension;
                    break;
                case CodeFileFormat.OFile:
                    extension = configuration.ObjFileExtension;
                    break;
            }

            return extension;
        }

        /// <summary>
        /// Gets the map file extension of the current target configuration.
        /// </summary>
        /// <param name="tsmConfiguration">
        /// The current target configuration
        /// </param>
        /// <returns>
        /// The map file extension of the current target configuration
        /// </returns>
        private static String GetMapFileExtension(ITsmConfiguration tsmConfiguration)
        {
            String mapFileExtension = tsmConfiguration.MapFileExtension ?? String.Empty;
            // This normalises the configured extension. "map" becomes ".map", and a null extension
            // becomes just ".".
            if (!mapFileExtension.StartsWith("."))
            {
                mapFileExtension = "." + mapFileExtension;
            }
            return mapFileExtension;
        }

        /// <summary>
        /// Gets the name of the symbol table file.
        /// </summary>
        /// <param name="targetBuilder">The Target Builder.</param>
        /// <param name="buildDataDirectory"> The build data directory </param>
        private static string GetSymbolTableFileName(ITargetBuilder targetBuilder, String buildDataDirectory)
        {
            return GetTargetFileName(targetBuilder, SymbolTableFileExtension, buildDataDirectory);
        }

        /// <summary>
        /// Gets the name of the target file.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="targetDirectory">The target directory.</param>
        /// <returns>The name of the target file.</returns>
        private static string GetTargetFileName(ITargetBuilder targetBuilder, String fileExtension, String targetDirectory)
        {
            // The extension is appended directly, with no dot added. "Mod" with ".xml" in "out"
            // gives "out\Mod.xml", so callers must pass extensions that include their dot.
            return Path.Combine(targetDirectory, String.Format("{0}{1}", targetBuilder.ModuleName, fileExtension));
        }

        /// <summary>
        /// Handles the appropriate code analysis settings.
        /// </summary>
        /// <param name="result">The build result.</param>
        /// <param name="targetBuilder">The Target Builder</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        /// <remarks>
        /// Adds the code coverage files to the custom files of the build result if necessary.
        /// </remarks>
        private static void HandleCodeAnalysisSettings(BuildResult result, ITargetBuilder targetBuilder, String buildDataDirectory)
        {
            // This is set for every build, not only analysis builds, so the descriptor exists even
            // when no ".csi" was produced.
            result.CodeSizeAnalysisFile = new FileDescriptorBase(GetCodeSizeInformationFileName(targetBuilder, buildDataDirectory));

            if (targetBuilder.CodeAnalysis.EnableCodeCoverageAnalysis)
            {
                // Add code coverage custom files for define them to be copied to the target code files directory.
                String[] codeCoverageCustomFiles = Directory.GetFiles(buildDataDirectory, CodeCoverageFilesSearchPattern);
                if (codeCoverageCustomFiles != null && codeCoverageCustomFiles.Any())
                {
                    foreach (String codeCoverageCustomFile in codeCoverageCustomFiles)
                    {
                        AppendCustomFile(result, buildDataDirectory, codeCoverageCustomFile);
                    }
                }

                // The module directory is searched as well. Files found there keep their own full
                // path and are listed alongside those from the build data directory.
                codeCoverageCustomFiles = Directory.GetFiles(targetBuilder.ModuleDir, CodeCoverageFilesSearchPattern);
                if (codeCoverageCustomFiles != null && codeCoverageCustomFiles.Any())
                {
                    foreach (String codeCoverageCustomFile in codeCoverageCustomFiles)
                    {
                        AppendCustomFile(result, buildDataDirectory, codeCoverageCustomFile);
                    }
                }
            }
        }

        /// <summary>
        /// Appends the custom file to the the build artifacts file list.
        /// </summary>
        /// <param name="result">The build result.</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        /// <param name="filePath">The path of the file to append.</param>
        private static void AppendCustomFile(BuildResult result, String buildDataDirectory, String filePath)
        {
            // Blank entries are skipped instead of producing a descriptor for the directory
            // itself.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                return;
            }

            // Paths from Directory.GetFiles already begin with the searched directory, so usually
            // only bare file names get prefixed. The StartsWith test is case-sensitive.
            if (!filePath.StartsWith(buildDataDirectory) && !Path.IsPathRooted(filePath))
            {
                filePath = Path.Combine(buildDataDirectory, filePath);
            }

            IFileDescriptor fileDescriptor = new FileDescriptorBase(filePath);
            result.CustomFiles.Add(fileDescriptor);
        }

        /// <summary>
        /// Handles the user-defined target simulation module platform
        /// </summary>
        /// <param name="result">The Build Result</param>
        /// <param name="tsmConfiguration">The target simulation module configuration</param>
        /// <param name="buildDataDirectory">The build data directory.</param>
        private static void HandleTargetSimulationModule(BuildResult result, ITsmConfiguration tsmConfiguration, String buildDataDirectory)
        {
            // Debug symbol files are collected only when the TSM compiler is "MSVC", compared
            // case-insensitively. A null configuration skips this step.
            if (tsmConfiguration != null && String.Equals(tsmConfiguration.Compiler, MicrosoftCompilerName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Add MSVC debugging symbols files for define them to be copied to the target code files directory.
                String[] debugSymbolFiles = Directory.GetFiles(buildDataDirectory, MsvcDbgSymbolsSearchPattern);
                if (debugSymbolFiles != null && debugSymbolFiles.Any())
                {
                    foreach (String debugSymbolFile in debugSymbolFiles)
                    {
                        AppendCustomFile(result, buildDataDirectory, debugSymbolFile);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the map file created by the build with the custom map file header
        /// of the target simulation module.
        /// </summary>
        /// <param name="targetBuilder">Defines the contextual information about the page and the page stimuli
        /// targets being built.</param>
        /// <param name="customMapFileHeader">The path of the custom map file header.</param>
        /// <param name="mapFileTargetDirectory">The directory of the created map file.</param>
        private static void MergeMapFiles(ITargetBuilder targetBuilder, String customMapFileHeader, String mapFileTargetDirectory)
        {
            String mapFileExtension = GetMapFileExtension(targetBuilder.TsmConfiguration);
            String createdMapFilePath = GetTargetFileName(targetBuilder, mapFileExtension, mapFileTargetDirectory);

            // Both files must exist. If either is missing, nothing is changed and no message is
            // submitted.
            if (File.Exists(customMapFileHeader) && File.Exists(createdMapFilePath))
            {
                // read the contents
                string customFileContent = ReadFile(targetBuilder, customMapFileHeader);
                string createdFileContent = ReadFile(targetBuilder, createdMapFilePath);

                // ReadFile returns null on failure; then the map file is left as it is.
                if (customFileContent == null || createdFileContent == null)
                {
                    return;
                }

                // The header's trailing whitespace is trimmed and exactly one "\n" joins the two
                // parts. For example, header "ID=1\r\n\r\n" and map "X" give "ID=1\nX".
                createdFileContent = String.Format("{0}\n{1}", customFileContent.TrimEnd(), createdFileContent);

                // The built map is moved to "<map>.bak" before anything is written. If that move
                // fails, the original map stays untouched and no merge happens.
                if (!BackupFile(targetBuilder, createdMapFilePath))
                {
                    return;
                }

                if (!SaveFile(targetBuilder, createdFileContent, createdMapFilePath))
                {
                    // The return value is ignored. The ".bak" file stays on disk whether or not
                    // the restore works, and also after a successful save.
                    RestoreFileFromBackup(createdMapFilePath);
                }
            }
        }

        /// <summary>
        /// Reads the file.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>The file content, or null if the file could not be read.</returns>
        private static string ReadFile(ITargetBuilder targetBuilder, String filePath)
        {
            StreamReader sr = null;
            string content;
            try
            {
                // On failure, MapFileCustomizationFailedMessage is submitted and null is returned
                // instead of throwing. The finally block closes the reader on both paths.
                sr = new StreamReader(filePath);
                content = sr.ReadToEnd();
            }
            catch (Exception)
            {
                new MapFileCustomizationFailedMessage(targetBuilder.ModuleName).Submit();

                return null;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }

                sr = null;
            }

            return content;
        }

        /// <summary>
        /// Restores the file from backupfile.
        /// </summary>
        /// <param name="createdMapFilePath">The created map file path.</param>
        /// <returns>True if the file was restored; otherwise false.</returns>
        private static bool RestoreFileFromBackup(String createdMapFilePath)
        {
            try
            {
                String backupFilePath = createdMapFilePath + BackupFileExtension;

                // override created MAP with the backup file
                if (File.Exists(createdMapFilePath))
                {
                    File.Delete(createdMapFilePath);
                }

                // Copy rather than Move keeps the backup. The delete above is needed because
                // File.Copy without the overwrite flag throws when the destination exists.
                File.Copy(backupFilePath, createdMapFilePath);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the file.
        /// </summary>
        /// <param name="targetBuilder">The target builder.</param>
        /// <param name="content">The content.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>True if the file was saved; otherwise false.</returns>
        private static bool SaveFile(ITargetBuilder targetBuilder, String content, String filePath)
        {
            StreamWriter sw = null;

            try
            {
                // append is false, so an existing file at this path is overwritten, not extended.
                sw = new StreamWriter(filePath, false, Encoding.Default);
                // WriteLine adds one line break after the merged content. The file is written in
                // Encoding.Default (the system ANSI code page), whatever encoding StreamReader
                // detected when reading.
                sw.WriteLine(content);

                return true;
            }
            catch (Exception)
            {
                // Failure is reported here, and the caller then restores the map from its backup.
                new MapFileCustomizationFailedMessage(targetBuilder.ModuleName).Submit();
                return false;
            }
            finally
            {
                if (sw != null)
                {
                    sw.Flush();
                    sw.Close();
                }

                sw = null;
            }
        }
    }
}
