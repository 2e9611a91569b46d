/*
 * Plain record pairing a user's id with its name.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class User
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
