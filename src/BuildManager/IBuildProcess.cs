namespace torneTec.Veos.Common.Components.BuildManager
{
    /// <summary>
    /// The process that builds a target builder's code.
    /// </summary>
    internal interface IBuildProcess
    {
    }
}
