/*
 * Declares the code size information messages under codes 24 to 26. There is one Error for a
 * missing file, one Info that carries the generated file's name, and one Info for a finished build
 * with no parameters.
 */
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components.BuildManager.Messages
{
    public class CodeSizeInformationFileNotFoundMessage : RawBuilderMessage
    {
        /// <summary>
        /// This message has no parameters, so it cannot say which file was expected; it is raised
        /// as Error.
        /// </summary>
        public CodeSizeInformationFileNotFoundMessage()
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 24;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
        }
    }

    /// <summary>
    /// The code size information file has been generated. 
    /// </summary>
    public class CodeSizeInformationGeneratedMessage : RawBuilderMessage
    {
        public CodeSizeInformationGeneratedMessage(string csiFileName)
            : base(Severity.Info)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 25;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The file name is encoded as file information before it is added.
            AddParameter(MessageParameter.EncodeFileInformation(csiFileName));
        }
    }

    /// <summary>
    /// The C code, generated from a TargetLink models, has been built successfully.
    /// </summary>
    public class CodeSizeInformationBuildFinishedMessage : RawBuilderMessage
    {
        /// <summary>
        /// This build-finished notice is Info severity and has no parameters.
        /// </summary>
        public CodeSizeInformationBuildFinishedMessage()
            : base(Severity.Info)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 26;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
        }
    }
}
