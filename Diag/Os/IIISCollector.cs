using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// Base of the IIS web site collectors; each writes the sites it finds into Database.
    /// </summary>
    public abstract class IIISCollector
    {
        public Db Database { get; private set; }

        protected IIISCollector(Db db)
        {
            Database = db;
        }

        /// <summary>
        /// Collects the sites whose description contains WebSiteName.
        /// </summary>
        public abstract void EnumerateWebsite(string WebSiteName);

        public abstract void EnumerateAllWebsites();
    }
}
