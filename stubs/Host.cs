// Stand-in for the host program that calls the component: plain classes of the target builder, its
// TSM configuration, analysis settings and code files, filled in as the host would hand them in.
using System.Collections.Generic;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;

namespace torneTec.Veos.Common.Libraries.VeosCore
{
    public class TargetBuilder : ITargetBuilder
    {
        public ITsmConfiguration TsmConfiguration { get; set; }
        public ICodeAnalysisSettings CodeAnalysis { get; set; }
        public string ModuleDir { get; set; }
        public string ModuleName { get; set; }
        public IEnumerable<ICodeFileDescriptor> ApplicationFiles { get; set; }
        public IEnumerable<ICodeFileDescriptor> FrameFiles { get; set; }
    }

    public class TsmConfiguration : ITsmConfiguration
    {
        public string DownloadFileExtension { get; set; }
        public string ExeFileExtension { get; set; }
        public string MapFileExtension { get; set; }
        public string LibFileExtension { get; set; }
        public string ObjFileExtension { get; set; }
        public string Compiler { get; set; }
    }

    public class CodeAnalysisSettings : ICodeAnalysisSettings
    {
        public bool EnableCodeSizeAnalysis { get; set; }
        public bool EnableCodeCoverageAnalysis { get; set; }
    }

    public class CodeFileDescriptor : ICodeFileDescriptor
    {
        public string Name { get; set; }
        public CodeFileFormat FileFormat { get; set; }
    }
}
