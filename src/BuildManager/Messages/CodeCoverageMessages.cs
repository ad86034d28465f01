/*
 * Declares the code coverage messages under codes 27 to 29 in module 99/1100. There is one Info
 * message that carries the root path, and two Error messages for when the coverage tool or its
 * directory cannot be found.
 */
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components.BuildManager.Messages
{
    public class CodeCoverageEnabledMessage : RawBuilderMessage
    {
        public CodeCoverageEnabledMessage(string codeCoverageRootPath)
            : base(Severity.Info)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 27;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The root path is encoded as file information, not added as a plain string.
            AddParameter(MessageParameter.EncodeFileInformation(codeCoverageRootPath));
        }
    }

    public class CodeCoverageToolNotFoundMessage : RawBuilderMessage
    {
        /// <summary>
        /// Error severity, unlike the Info message above; it takes the name of an environment
        /// variable, not a path.
        /// </summary>
        public CodeCoverageToolNotFoundMessage(string codeCoverageToolInstallationEnvVar)
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 28;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // An environment variable name is not a file path, so it is added without
            // EncodeFileInformation.
            AddParameter(codeCoverageToolInstallationEnvVar);
        }
    }

    public class CodeCoverageToolInstallationDirectoryNotFoundMessage : RawBuilderMessage
    {
        public CodeCoverageToolInstallationDirectoryNotFoundMessage(string codeCoverageToolLocation)
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 29;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            // The tool location is a path, so it is encoded the same way as the coverage root.
            AddParameter(MessageParameter.EncodeFileInformation(codeCoverageToolLocation));
        }
    }
}
