// Stand-in for the outside library torneTec.Veos.Common.Libraries.BuilderTypes: the file
// descriptors, the build result and the messages of the symbol table parser step.
using System.Collections.Generic;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.VeosCore;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Libraries.BuilderTypes
{
    /// <summary>
    /// The target platform of a build, taken from the TSM configuration.
    /// </summary>
    public class BuildTargetPlatform
    {
        public BuildTargetPlatform(ITsmConfiguration configuration)
        {
            Compiler = configuration.Compiler;
        }

        public string Compiler { get; }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.IO
{
    public interface IFileDescriptor
    {
        string FullPath { get; }
    }

    public enum CodeFileFormat
    {
        CFile,
        HFile,
        OFile,
        LibFile
    }

    public interface ICodeFileDescriptor
    {
        string Name { get; }
        CodeFileFormat FileFormat { get; }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.Build
{
    public interface IBuildResult
    {
        IFileDescriptor DownloadFile { get; }
        IFileDescriptor ExecutableFile { get; }
        IFileDescriptor MapFile { get; }
        IFileDescriptor SymbolTableFile { get; }
        IFileDescriptor CodeSizeAnalysisFile { get; }
        BuildTargetPlatform TargetPlatform { get; }
        IList<IFileDescriptor> CustomFiles { get; }
    }

    public class BuildResult : IBuildResult
    {
        public IFileDescriptor DownloadFile { get; set; }
        public IFileDescriptor ExecutableFile { get; set; }
        public IFileDescriptor MapFile { get; set; }
        public IFileDescriptor SymbolTableFile { get; set; }
        public IFileDescriptor CodeSizeAnalysisFile { get; set; }
        public BuildTargetPlatform TargetPlatform { get; set; }
        public IList<IFileDescriptor> CustomFiles { get; } = new List<IFileDescriptor>();
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderTypes.Messages
{
    public class SymbolTableParserNotFound : RawBuilderMessage
    {
        public SymbolTableParserNotFound()
            : base(Severity.Error)
        {
            ModuleName = "Builder";
            MainModuleNumber = 99;
            SubModuleNumber = 1000;
            MessageCode = 1;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
        }
    }

    public class SymbolTableParserFailed : RawBuilderMessage
    {
        public SymbolTableParserFailed(string reason)
            : base(Severity.Error)
        {
            ModuleName = "Builder";
            MainModuleNumber = 99;
            SubModuleNumber = 1000;
            MessageCode = 2;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(reason);
        }
    }
}
