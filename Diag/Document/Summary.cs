/*
 * A table of contents variant that adds no members of its own.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public sealed class Summary : TableOfContent
    {
    }
}
