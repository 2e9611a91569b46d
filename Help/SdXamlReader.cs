using System;
using System.IO;
using System.Xaml;
using System.Xml;

namespace Alvovio.Help
{
    /// <summary>
    /// Reads XAML (scan scripts, documents) into objects through System.Xaml, so that it needs no
    /// WPF assembly and runs under Mono too.
    /// </summary>
    public static class SdXamlReader
    {
        static readonly XamlSchemaContext _Context = new ClrNamespaceContext();

        public static object Load(Stream stream)
        {
            return XamlServices.Load(new XamlXmlReader(stream, _Context));
        }

        public static object Load(XmlReader reader)
        {
            return XamlServices.Load(new XamlXmlReader(reader, _Context));
        }

        /// <summary>
        /// Knows the base class libraries, and finds a
        /// "clr-namespace:N;assembly=A" type by its name in the loaded assembly A. Mono's default
        /// context scans every loaded assembly instead, and fails once WindowsBase is loaded (it
        /// maps one CLR namespace to two XAML namespaces); given a list of assemblies it finds no
        /// type in Alvovio.exe, whose GetTypes() throws for the WPF types Mono cannot load. Alvovio.exe
        /// is not listed: reading its assembly attributes (the WPF build's content-file ones) needs
        /// PresentationCore, which Mono lacks.
        /// </summary>
        class ClrNamespaceContext : XamlSchemaContext
        {
            const string ClrNamespace = "clr-namespace:";
            const string AssemblyPart = "assembly=";

            public ClrNamespaceContext()
                : base(new[] { typeof(object).Assembly, typeof(Uri).Assembly, typeof(XamlServices).Assembly })
            {
            }

            protected override XamlType GetXamlType(string xamlNamespace, string name, params XamlType[] typeArguments)
            {
                if (xamlNamespace.StartsWith(ClrNamespace, StringComparison.Ordinal) && (typeArguments == null || typeArguments.Length == 0))
                {
                    string[] parts = xamlNamespace.Substring(ClrNamespace.Length).Split(';');
                    string assembly = parts.Length > 1 && parts[1].StartsWith(AssemblyPart, StringComparison.Ordinal) ? parts[1].Substring(AssemblyPart.Length) : null;
                    foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        if (assembly != null && asm.GetName().Name != assembly)
                            continue;
                        Type type = asm.GetType(parts[0] + "." + name);
                        if (type != null)
                            return GetXamlType(type);
                    }
                }
                return base.GetXamlType(xamlNamespace, name, typeArguments);
            }
        }
    }
}
