/*
 * Special mode bits 512, 1024 and 2048, above the permission bits.
 */
using System;

namespace Alvovio.Diag.Framework
{
    [Flags]
    public enum UnixFileSpecialAttributes
    {
        None            = 0,
        Sticky          = 512,
        SetGroupId      = 1024,
        SetUserId       = 2048,
    }
}
