/*
 * Holds the database credentials of one options-page entry, adding a key and title text id to the
 * base model, visible by default until a caller clears IsVisible.
 */
namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// The credentials model of a product's options page (DatabaseCredentialsControlVM).
    /// </summary>
    public class DbCredentialsControlModel : DbCredentialsModel
    {
        public DbCredentialsControlModel(ICreateDatabaseCredential createDatabaseCredential, string key, string titleLtid)
            : base(createDatabaseCredential)
        {
            Key = key;
            TitleLTID = titleLtid;
            IsVisible = true;
        }

        public string Key { get; private set; }
        public string TitleLTID { get; private set; }
        public bool IsVisible { get; set; }
    }
}
