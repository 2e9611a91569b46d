using Newtonsoft.Json;
    
namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// Values 10 and 11 are not assigned; stored numbers map straight to these members, so existing
    /// values must not be renumbered.
    /// </summary>
    public enum ExpandBy
    {
        NoExpansion = 0,

        ProductVar = 1,
        FsRegMap = 2,
        DbVar = 3,
        WindowsFolderVar = 4,

        DosUserVar = 5,
        DosProcessVar = 6,
        DosSystemVar = 7,

        NativeRegValue = 8,

        Wow64RegValue = 9,

        /// <summary>
        /// Multi variants sit apart from their single forms, ProductVar and FsRegMap.
        /// </summary>
        ProductVarMulti = 12,
        FsRegMapMulti = 13
    }
}
