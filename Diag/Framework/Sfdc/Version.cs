/*
 * Id and name of one version, listed in ProductWithVersions.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class Version
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
