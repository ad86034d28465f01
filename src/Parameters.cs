/*
 * Holds swappable providers and factories for the build manager in static fields, all guarded by
 * one lock. Each accessor takes the lock and uses the field's delegate or object if one is set. If
 * it is not set, the accessor falls back to a built-in default:
 * TargetSimulationConfigurations.Default, the TargetLink symbol table parser factory, the registry
 * search for the Windows SDK, or a new MakeProcess.
 */
using System;
using torneTec.Veos.Common.Components.BuildManager;
using torneTec.Veos.Common.Components.BuildManager.Internal.MakeProcess;
using torneTec.Veos.Common.Components.BuildManager.Internal;
using torneTec.Veos.Common.Libraries.VeosCore;
using torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser;

namespace torneTec.Veos.Common.Components
{
    static class Parameters
    {
#region fieldaccess
        internal static ITsmConfigurationReader TsmConfigurationReader
        {
            get
            {
                lock (syncroot)
                {
                    // If the field is null, it is set to the default and kept, so later calls
                    // return that same instance.
                    return tsmConfigurationReader ?? (tsmConfigurationReader = TargetSimulationConfigurations.Default);
                }
            }
        }


        internal static Func<IParserEngine> ParserEngineFactory
        {
            get
            {
                lock (syncroot)
                {
                    // Unlike the reader above, the default factory is returned but not stored, so
                    // the field stays null.
                    return parserEngineFactory ?? TlSymbolTableParserFactory.CreateNewParserEngine;
                }
            }
        }

        internal static string SearchRegistry()
        {
            lock (syncroot)
            {
                if (registrySearcher != null)
                {
                    // The field starts as the same registry search, so both branches behave alike
                    // unless another delegate is stored.
                    return registrySearcher();
                }
                return RegistryHelper.SearchRegistryForWindowsSdk();
            }
        }

        internal static IBuildProcess CreateBuildProcess(ITargetBuilder owner)
        {
            lock (syncroot)
            {
                if (buildProcessFactory != null)
                {
                    // A set factory takes over building; otherwise each call creates a new
                    // MakeProcess for the owner.
                    return buildProcessFactory(owner);
                }
                return new MakeProcess(owner);
            }
        }
#endregion fieldaccess

#region fields
        /// <summary>
        /// This single lock serializes all four accessors, including the registry search and
        /// process creation they run inside it.
        /// </summary>
        static readonly object syncroot = new object();

        static ITsmConfigurationReader tsmConfigurationReader = TargetSimulationConfigurations.Default;
        static Func<string> registrySearcher = RegistryHelper.SearchRegistryForWindowsSdk;
        /// <summary>
        /// Null means "use MakeProcess" in CreateBuildProcess.
        /// </summary>
        static Func<ITargetBuilder, IBuildProcess> buildProcessFactory = null;
        /// <summary>
        /// Null means "use TlSymbolTableParserFactory.CreateNewParserEngine" in
        /// ParserEngineFactory.
        /// </summary>
        static Func<IParserEngine> parserEngineFactory = null;
#endregion fields
    }
}
