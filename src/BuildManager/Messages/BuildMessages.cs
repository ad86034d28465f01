/*
 * Declares build manager messages. Each one is a RawBuilderMessage subclass whose constructor sets
 * a severity, the "BuildManager" module name, module numbers 99 and 1100, and a message code from
 * 35 to 42. It then adds the message parameters. Each class only sets fields in its constructor
 * and does not depend on any other class here.
 */
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components.BuildManager.Messages
{
    public class DoubleDefinedCodeFileItemMessage : RawBuilderMessage
    {
        public DoubleDefinedCodeFileItemMessage(IOffSimParameterListItem codeFileName)
            : base(Severity.Warning)
        {
            // The module name and the two module numbers repeat in every message here. Only
            // MessageCode tells these messages apart within module 99/1100.
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 35;
            // The flags are combined with a bitwise OR, so the message asks for both a custom
            // dialog and a toast.
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The list item goes in as is, not wrapped like the plain path strings in later
            // messages.
            AddParameter(codeFileName);
        }
    }

    public class CodeFileNotFoundMessage : RawBuilderMessage
    {
        public CodeFileNotFoundMessage(IOffSimParameterListItem codeFileName)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 36;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(codeFileName);
        }
    }

    public class CodeFileInvalidFormatMessage : RawBuilderMessage
    {
        public CodeFileInvalidFormatMessage(IOffSimParameterListItem codeFileName, string codeFileType)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 37;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // Parameters are added in this order: the file item first, then its type string.
            AddParameter(codeFileName);
            AddParameter(codeFileType);
        }
    }

    public class CodeFileNoTsmFileMessage : RawBuilderMessage
    {
        public CodeFileNoTsmFileMessage(IOffSimParameterListItem codeFileName, string codeFileType)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 38;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The parameters follow the same order as in CodeFileInvalidFormatMessage: item, then
            // type.
            AddParameter(codeFileName);
            AddParameter(codeFileType);
        }
    }

    public class NoReadFilePermissionOnBuildArtifactMessage : RawBuilderMessage
    {
        public NoReadFilePermissionOnBuildArtifactMessage(IOffSimParameterListItem buildArtifact)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 39;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(buildArtifact);
        }
    }

    public class WindowsSdkDirectoryNotFoundMessage : RawBuilderMessage
    {
        /// <summary>
        /// This is the only message in this file raised as Error; all the others here are Warning.
        /// </summary>
        public WindowsSdkDirectoryNotFoundMessage(string installationDirectory)
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 40;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The directory is passed as a raw string, not through
            // MessageParameter.EncodeFileInformation like the path in code 42.
            AddParameter(installationDirectory);
        }
    }

    public class WindowsSdkNotFoundMessage : RawBuilderMessage
    {
        /// <summary>
        /// This message takes no parameters, so its text cannot name a directory.
        /// </summary>
        public WindowsSdkNotFoundMessage()
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 41;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
        }
    }

    public class UnknownCodeFileFormatFoundMessage : RawBuilderMessage
    {
        public UnknownCodeFileFormatFoundMessage(string fileNameAndPath)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 42;
            // Only CustomDialog is set here with no Toast flag, unlike every other message in this
            // file.
            DialogFormat = DialogFormat.CustomDialog;
            // The raw path is wrapped with MessageParameter.EncodeFileInformation before it is
            // added as a parameter.
            AddParameter(MessageParameter.EncodeFileInformation(fileNameAndPath));
        }
    }
}
