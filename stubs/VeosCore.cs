// Stand-in for the outside library torneTec.Veos.Common.Libraries.VeosCore: the target builder and
// TSM configuration the host hands in, the TSM root and the folders of the installed target
// simulation modules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.VeosCore.IO;

namespace torneTec.Veos.Common.Libraries.VeosCore
{
    public interface ITargetBuilder
    {
        ITsmConfiguration TsmConfiguration { get; }
        ICodeAnalysisSettings CodeAnalysis { get; }
        string ModuleDir { get; }
        string ModuleName { get; }
        IEnumerable<ICodeFileDescriptor> ApplicationFiles { get; }
        IEnumerable<ICodeFileDescriptor> FrameFiles { get; }
    }

    public interface ICodeAnalysisSettings
    {
        bool EnableCodeSizeAnalysis { get; }
        bool EnableCodeCoverageAnalysis { get; }
    }

    /// <summary>
    /// The configuration of a target simulation module; each extension includes its dot.
    /// </summary>
    public interface ITsmConfiguration
    {
        string DownloadFileExtension { get; }
        string ExeFileExtension { get; }
        string MapFileExtension { get; }
        string LibFileExtension { get; }
        string ObjFileExtension { get; }
        string Compiler { get; }
    }

    public interface ITsmConfigurationReader
    {
    }

    public class TargetSimulationConfigurations : ITsmConfigurationReader
    {
        public static ITsmConfigurationReader Default { get; } = new TargetSimulationConfigurations();
    }

    public static class SimulatorCore
    {
        /// <summary>
        /// The folder of the installed target simulation modules; the host sets it.
        /// </summary>
        public static string TsmRoot { get; set; }
    }

    public class TargetModulesDirectoryAccess
    {
        private TargetModulesDirectoryAccess(string tsmRoot)
        {
            SimFiles = new SimFilesDirectoryAccess(Path.Combine(tsmRoot, "SimFiles"));
        }

        public SimFilesDirectoryAccess SimFiles { get; }

        public static TargetModulesDirectoryAccess GetInstance(string tsmRoot)
        {
            return new TargetModulesDirectoryAccess(tsmRoot);
        }
    }

    public class SimFilesDirectoryAccess
    {
        private readonly string simFilesDir;

        internal SimFilesDirectoryAccess(string simFilesDir)
        {
            this.simFilesDir = simFilesDir;
        }

        /// <summary>
        /// The sim files folder of the configured module: SimFiles/&lt;Compiler&gt;.
        /// </summary>
        public DirectoryItem GetTsmSimFilesSpecificDirectory(ITsmConfiguration configuration)
        {
            return new DirectoryItem(Path.Combine(simFilesDir, configuration.Compiler));
        }
    }
}

namespace torneTec.Veos.Common.Libraries.VeosCore.IO
{
    public class DirectoryItem
    {
        private readonly string path;

        public DirectoryItem(string path)
        {
            this.path = path;
        }

        public IEnumerable<FileItem> ListFiles(Func<FileItem, bool> predicate)
        {
            if (!Directory.Exists(path))
            {
                return Enumerable.Empty<FileItem>();
            }
            return Directory.GetFiles(path).Select(f => new FileItem(f)).Where(predicate).ToList();
        }
    }

    public class FileItem
    {
        public FileItem(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
        public string Name => Path.GetFileName(FullPath);
        public bool Exists => File.Exists(FullPath);
    }
}
