/*
 * Unix permission bits, three per class: Other lowest (1 to 4), then Group (8 to 32), then User
 * (64 to 256), matching the octal digits of a mode.
 */
using System;

namespace Alvovio.Diag.Framework
{
    [Flags]
    public enum UnixFileAccessPermissions
    {
        OtherExecute    = 1,
        OtherWrite      = 2,
        OtherRead       = 4,
        OtherReadWriteExecute = OtherExecute | OtherWrite | OtherRead,

        GroupExecute    = 8,
        GroupWrite      = 16,
        GroupRead       = 32,
        GroupReadWriteExecute = GroupExecute | GroupWrite | GroupRead,

        UserExecute     = 64,
        UserWrite       = 128,
        UserRead        = 256,
        /// <summary>
        /// 438 in decimal, octal 666: read and write for all three classes, no execute.
        /// </summary>
        DefaultPermissions = UserWrite | UserRead | GroupWrite | GroupRead | OtherWrite | OtherRead,
        UserReadWriteExecute = UserExecute | UserWrite | UserRead,

        /// <summary>
        /// 511 in decimal, octal 777: every permission bit.
        /// </summary>
        AllPermissions  = UserExecute | UserWrite | UserRead | GroupExecute | GroupWrite | GroupRead | OtherExecute | OtherWrite | OtherRead,
    }
}
