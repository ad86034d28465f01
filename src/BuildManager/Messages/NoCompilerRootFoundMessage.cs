/*
 * Declares the Error message for a compiler whose root directory was not found, under code 34. The
 * message carries the compiler name and its version as text.
 */
using System;
using torneTec.Veos.Common.Libraries.BuilderCore.Messages;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Components.BuildManager.Messages
{
    public class NoCompilerRootFoundMessage : RawBuilderMessage
    {
        public NoCompilerRootFoundMessage(string compilerName, Version compilerVersion)
            : base(Severity.Error)
        {
            ModuleName = "BuildManager";
            MainModuleNumber = 99;
            SubModuleNumber = 1100;
            MessageCode = 34;
            DialogFormat = DialogFormat.CustomDialog | DialogFormat.Toast;
            AddParameter(compilerName);
            // A null version becomes an empty string, so two parameters are always added; new
            // Version(4, 2) gives "4.2".
            AddParameter(compilerVersion != null ? compilerVersion.ToString() : string.Empty);
        }
    }
}
