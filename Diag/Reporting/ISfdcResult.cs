/*
 * Defines the case and upload outcomes an ISfdcResult reports, with the product name and version
 * reported alongside each outcome.
 */
using Alvovio.Diag.Database;
using static Alvovio.Diag.Database.ProdScan;

namespace Alvovio.Diag.Reporting
{
    /// <summary>
    /// The alias names share existing numbers: CreateCaseSuccessful is 2 and CreateCaseFailed is 5.
    /// Only UploadCanceled gets a new value, 5 + 1 = 6.
    /// </summary>
    public enum SfdcResultType
    {
        AddEvidenceToCase,          // 0
        FailAddEvidenceToCase,      // 1
        CreateCase,                 // 2
        CreateCaseCancelAddEvidence,// 3   
        CreateCaseFailAddEvidence,  // 4
        FailCreateCase,             // 5
        // Other names callers use.
        CreateCaseSuccessful = CreateCase, CreateCaseFailed = FailCreateCase, CreateFtpUploadFailed = CreateCaseFailAddEvidence, CreateUploadCanceled = CreateCaseCancelAddEvidence, UploadCaseSuccessful = AddEvidenceToCase, UploadCanceled = FailCreateCase + 1,
    }

    public interface ISfdcResult
    {
        SfdcResultType Result { get; set; }
        string SfdcProduct { get; set; }
        string SfdcProductVer { get; set; }
    }
}
