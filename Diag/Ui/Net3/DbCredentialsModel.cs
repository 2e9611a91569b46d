/*
 * Keeps the current database credential, obtained through an injected ICreateDatabaseCredential.
 * It also holds flags the UiModel reads to decide whether the database is required, whether it is
 * ticked by default and whether plugins are still loading.
 */
using System;
using Alvovio.Diag;
using Alvovio.Diag.Ui;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Contains latest database credentials.
    /// Can invoke credentials creation and testing
    /// </summary>
    public class DbCredentialsModel : UiPropertyChange
    {
        private readonly ICreateDatabaseCredential _CreateDatabaseCredential;

        private DatabaseCredential _Credential;
        public DatabaseCredential Credential
        {
            get { return _Credential; }
            private set { _Credential = value; OnPropertyChanged("Credential"); }
        }

        private bool _IsWaitingForPlugins = false;
        public bool IsWaitingForPlugins
        {
            get { return _IsWaitingForPlugins; }
            set { _IsWaitingForPlugins = value; OnPropertyChanged("IsWaitingForPlugins"); }
        }

        public bool IsDbRequired { get; set; }

        /// <summary>
        /// Defaults to true, so the UiModel ticks database use on load unless this is set to false.
        /// </summary>
        private bool _IsDbDefault = true;
        public bool IsDbDefault
        {
            get { return _IsDbDefault; }
            set { _IsDbDefault = value; }
        }

        public String Header { get; set; }

        public DbCredentialsModel(ICreateDatabaseCredential createDatabaseCredential)
        {
            _CreateDatabaseCredential = createDatabaseCredential;
        }

        public DatabaseCredential CreateCredential()
        {
            // A null result returns null and leaves any earlier Credential in place; otherwise the
            // clone is stored, which raises a Credential change, and is returned.
            DatabaseCredential credential = _CreateDatabaseCredential.CreateCredential();

            if (credential == null)
                return null;

            Credential = credential.Clone();

            return Credential;
        }
    }
}
