namespace Alvovio.Diag.Os.SepConfigs
{
    /// <summary>
    /// Common base of the policy XML classes generated from the product's configuration schemas.
    /// </summary>
    public class Schema
    {
    }
}
