// Stand-in for the outside library torneTec.Veos.Common.Libraries.BuilderCore: the build output,
// which is standard output here, the builder messages reported to it, and the file descriptor.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.VeosTypes;

namespace torneTec.Veos.Common.Libraries.BuilderCore
{
    public class BuilderCore
    {
        public static BuilderCore Default { get; } = new BuilderCore();

        /// <summary>
        /// Writes the line to the build output; flush pushes it out at once.
        /// </summary>
        public void WriteLineToOutput(string line, bool flush)
        {
            Console.Out.WriteLine(line);
            if (flush)
            {
                Console.Out.Flush();
            }
        }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderCore.Messages
{
    /// <summary>
    /// A message of the build's message system, reported to the build output on Submit.
    /// </summary>
    public class RawBuilderMessage
    {
        private readonly Severity severity;
        private readonly List<object> parameters = new List<object>();

        public RawBuilderMessage(Severity severity)
        {
            this.severity = severity;
        }

        public string ModuleName { get; set; }
        public int MainModuleNumber { get; set; }
        public int SubModuleNumber { get; set; }
        public int MessageCode { get; set; }
        public DialogFormat DialogFormat { get; set; }

        public void AddParameter(string parameter)
        {
            parameters.Add(parameter);
        }

        public void AddParameter(IOffSimParameterListItem parameter)
        {
            parameters.Add(parameter);
        }

        /// <summary>
        /// Reports the message as one line: severity, module, numbers and code, then the parameters
        /// in order, each quoted.
        /// </summary>
        public void Submit()
        {
            BuilderCore.Default.WriteLineToOutput(string.Format("{0} {1} {2}-{3}-{4} [{5}]: {6}", severity, ModuleName,
                MainModuleNumber, SubModuleNumber, MessageCode, DialogFormat,
                string.Join(", ", parameters.Select(p => p is IOffSimParameterListItem ? p.ToString() : "\"" + p + "\""))), true);
        }
    }

    public static class MessageParameter
    {
        public static IOffSimParameterListItem EncodeFileInformation(string path)
        {
            return new FileInformation(path);
        }

        private class FileInformation : IOffSimParameterListItem
        {
            private readonly string path;

            public FileInformation(string path)
            {
                this.path = path;
            }

            public override string ToString()
            {
                return "file \"" + path + "\"";
            }
        }
    }
}

namespace torneTec.Veos.Common.Libraries.BuilderCore.IO
{
    public class FileDescriptorBase : IFileDescriptor
    {
        public FileDescriptorBase(string path)
        {
            FullPath = Path.GetFullPath(path);
        }

        public string FullPath { get; }
    }
}
