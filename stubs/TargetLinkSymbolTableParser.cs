// Stand-in for the outside library torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser: a
// plain parser engine in place of the third-party symbol table parser. It writes the symbol table
// beside the download file as a plain XML listing the code files it was given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using torneTec.Veos.Common.Libraries.BuilderTypes.IO;
using torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser.Exceptions;
using torneTec.Veos.Common.Libraries.VeosCore;

namespace torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser
{
    public interface ISymbolTableParser
    {
        string WorkingDirectory { get; set; }

        void ParseSymbolTable(IFileDescriptor downloadFile, ITsmConfiguration configuration, IEnumerable<ICodeFileDescriptor> codeFiles);
    }

    public interface IParserEngine : ISymbolTableParser
    {
    }

    public static class TlSymbolTableParserFactory
    {
        public static IParserEngine CreateNewParserEngine()
        {
            return new ParserEngine();
        }

        private class ParserEngine : IParserEngine
        {
            /// <summary>
            /// The folder the parser runs in, set by its caller; the download file comes with its full
            /// path, so this stand-in needs nothing from it.
            /// </summary>
            public string WorkingDirectory { get; set; }

            public void ParseSymbolTable(IFileDescriptor downloadFile, ITsmConfiguration configuration, IEnumerable<ICodeFileDescriptor> codeFiles)
            {
                string path = downloadFile.FullPath;
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("Download file not found: " + path, path);
                }
                if (new FileInfo(path).Length == 0)
                {
                    throw new SymbolParserFailedException("Download file is empty: " + path);
                }

                new XElement("SymbolTable",
                             new XAttribute("DownloadFile", Path.GetFileName(path)),
                             new XAttribute("Compiler", configuration.Compiler ?? string.Empty),
                             codeFiles.Select(f => new XElement("CodeFile", new XAttribute("Name", f.Name), new XAttribute("Format", f.FileFormat))))
                    .Save(Path.ChangeExtension(path, ".xml"));
            }
        }
    }
}

namespace torneTec.Veos.Common.Libraries.TargetLinkSymbolTableParser.Exceptions
{
    public class SymbolParserFailedException : Exception
    {
        public SymbolParserFailedException(string message)
            : base(message)
        {
        }
    }
}
