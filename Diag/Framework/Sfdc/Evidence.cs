/*
 * Element shape of EvidenceService replies, carrying per-record fields such as success, status,
 * record and parent ids, and error text.
 */
namespace Alvovio.Diag.Framework.Sfdc
{
    public class Evidence
    {
        public string type { get; set; }
        public bool success { get; set; }
        public string status { get; set; }
        public string referenceId { get; set; }
        public string recordid { get; set; }
        public string parentId { get; set; }
        public string error { get; set; }
        public string description { get;set;}
    }
}
