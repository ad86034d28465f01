/*
 * Declares messages for map file customization, C identifier checks, makefile saving and log
 * saving under codes 30 to 33. Severities are Warning, Error, Error and Debug, in that order. The
 * module's name or nothing is passed as the parameter.
 */
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components.BuildManager.Messages
{

    /// <summary>
    /// Customization of the link map results in errors/warnings.
    /// </summary>
    public class MapFileCustomizationFailedMessage : RawBuilderMessage
    {
        /// <summary>
        /// The argument is a module name, not a path, so it is added unencoded.
        /// </summary>
        public MapFileCustomizationFailedMessage(string moduleName)
            : base(Severity.Warning)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 30;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(moduleName);
        }
    }

    public class NameNoValidCIdentifierMessage : RawBuilderMessage
    {
        /// <summary>
        /// Error severity; the module name whose name failed the check is the only parameter.
        /// </summary>
        public NameNoValidCIdentifierMessage(string moduleName)
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 31;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(moduleName);
        }
    }

    public class MakefileSaveErrorMessage : RawBuilderMessage
    {
        /// <summary>
        /// This message has no parameters, so the text cannot say which makefile failed.
        /// </summary>
        public MakefileSaveErrorMessage()
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 32;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
        }
    }

    /// <summary>
    ///  The build log of the model build could not be saved. 
    ///  The file does maybe not exist or is currently not accessible.
    /// </summary>
    public class LogFileSaveFailedMessage : RawBuilderMessage
    {
        /// <summary>
        /// Debug severity, the lowest severity used in these message files.
        /// </summary>
        public LogFileSaveFailedMessage()
            : base(Severity.Debug)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 33;
            // Log | Toast is used here instead of CustomDialog, so this failure does not ask for a
            // dialog.
            DialogFormat = DialogFormat.Log | DialogFormat.Toast;
        }
    }
}
