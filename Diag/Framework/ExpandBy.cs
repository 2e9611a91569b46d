/*
 * Declares numbered expansion kinds from 0 to 13, leaving 10 and 11 unassigned, plus extra names
 * that share those numbers or add kinds from 14 upward.
 */
using Newtonsoft.Json;
    
namespace Alvovio.Diag.Framework
{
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

        ProductVarMulti = 12,
        FsRegMapMulti = 13,

        // Other names callers use: spellings of the kinds above, then kinds of their own from 14 on.
        None = NoExpansion, Default = NoExpansion, String = NoExpansion, Value = NoExpansion,
        Env = DosProcessVar, Environment = DosProcessVar, EnvVariable = DosProcessVar, EnvironmentStrings = DosProcessVar,
        ThreadEnvironment = DosProcessVar, EnvVariableList = DosProcessVar,
        SdVar = DbVar,
        Reg = NativeRegValue, RegExpand64 = NativeRegValue, WinReg64 = NativeRegValue,
        RegExpand32 = Wow64RegValue, WinReg32 = Wow64RegValue,
        /// <summary>
        /// RegAll is pinned at 14 and each later name takes the next number, so UserRegistry is 15
        /// and ExtDllExecutable is 24; inserting a name here shifts every number after it.
        /// </summary>
        RegAll = 14, UserRegistry, UserRegistry64, Data, Path, File, FileSystemObject, CustomFiles, RegFileName,
        ExtDllConfig, ExtDllExecutable,
    }
}
