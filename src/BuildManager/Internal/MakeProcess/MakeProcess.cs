using torneTec.Veos.Common.Libraries.VeosCore;

namespace torneTec.Veos.Common.Components.BuildManager.Internal.MakeProcess
{
    /// <summary>
    /// The make based build process of a target builder.
    /// </summary>
    internal class MakeProcess : IBuildProcess
    {
        /// <summary>
        /// The target builder this process builds for.
        /// </summary>
        private readonly ITargetBuilder owner;

        public MakeProcess(ITargetBuilder owner)
        {
            this.owner = owner;
        }
    }
}
