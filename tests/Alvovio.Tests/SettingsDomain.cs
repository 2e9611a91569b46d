using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Alvovio.Tests
{
    /// <summary>
    /// An app domain whose configuration file holds the given appSettings (key, value, key, value …): the program
    /// reads its settings once a process, so a test points them at its stand-ins in a domain of its own.
    /// The domain is not unloaded: under Mono, once a domain that ran the program's start is unloaded, the next
    /// domain that runs it crashes (SIGSEGV in generic code of the start's first registration). The file is deleted.
    /// </summary>
    sealed class SettingsDomain : IDisposable
    {
        readonly string _Config = Path.GetTempFileName();
        readonly AppDomain _Domain;

        public SettingsDomain(string name, params string[] settings)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\"?><configuration><appSettings>");
            for (int i = 0; i + 1 < settings.Length; i += 2)
                xml.Append("<add key=\"" + settings[i] + "\" value=\"" + settings[i + 1] + "\"/>");
            File.WriteAllText(_Config, xml.Append("</appSettings></configuration>").ToString());
            _Domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = _Config });
        }

        public void Run(CrossAppDomainDelegate body) { _Domain.DoCallBack(body); }

        /// <summary>A T made in the domain; a MarshalByRefObject T is used from here through a proxy.</summary>
        public T Create<T>() { return (T)_Domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName); }

        /// <summary>
        /// The shipped setting (Alvovio.exe.config, from App.config), which must point at the stand-in on its README
        /// port, moved to the port where the test started that stand-in.
        /// </summary>
        public static string Shipped(string key, int readmePort, int port)
        {
            string value = System.Xml.Linq.XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Alvovio.exe.config"))
                .Descendants("add").Single(a => (string)a.Attribute("key") == key).Attribute("value").Value;
            Xunit.Assert.Contains("127.0.0.1:" + readmePort, value);
            return value.Replace("127.0.0.1:" + readmePort, "127.0.0.1:" + port);
        }

        /// <summary>A port of this machine where no server listens (discard): pings sent there fail at once.</summary>
        public const int ClosedPort = 9;

        /// <summary>
        /// The settings (key, value …) and the pair that sends the program's status and error pings to 127.0.0.1:port
        /// (CedServer, TelemetryUrl).
        /// </summary>
        public static string[] PingsTo(int port, params string[] settings)
        {
            return settings.Concat(new[] { "CedServer", "127.0.0.1:" + port, "TelemetryUrl", "http://127.0.0.1:" + port + "/n/p" }).ToArray();
        }

        public object this[string key] { get { return _Domain.GetData(key); } set { _Domain.SetData(key, value); } }

        /// <summary>Code that runs in the domain leaves a value for the test to read (this[key]).</summary>
        public static void Set(string key, object value) { AppDomain.CurrentDomain.SetData(key, value); }

        public void Dispose()
        {
            File.Delete(_Config);
        }
    }
}
