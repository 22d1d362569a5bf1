using System;
using System.Xml;
using FormsDesigner.Data;

namespace FormsDesigner.Data.Example
{
    /// <summary>
    /// Reads a saved group in the schema given and writes it out in the current 2.0 layout.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- FILE SCHEMA (2.0.0.0 or 1.0.0.0)");
                return 1;
            }
            var group = new Group();
            using (var reader = XmlReader.Create(args[0]))
            {
                group.ReadXml(reader, new Version(args[1]));
            }
            using (var writer = XmlWriter.Create(Console.Out, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                group.WriteXml(writer);
            }
            Console.WriteLine();
            return 0;
        }
    }
}
