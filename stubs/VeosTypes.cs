// Stand-in for the outside library torneTec.Veos.Common.Libraries.VeosTypes: only the types the
// component uses.
using System;

namespace torneTec.Veos.Common.Libraries.VeosTypes
{
    public enum Severity
    {
        Debug,
        Info,
        Warning,
        Error
    }

    [Flags]
    public enum DialogFormat
    {
        Log = 1,
        CustomDialog = 2,
        Toast = 4
    }

    /// <summary>
    /// An item of a message's parameter list.
    /// </summary>
    public interface IOffSimParameterListItem
    {
    }
}
