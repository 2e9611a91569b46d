using System.Collections.Generic;

namespace Alvovio.Diag.Os.SepSettings {
/// <summary>
/// The settings paths CcCollect walks; each is written with every path and value below it (the
/// values BlackList names are masked).
/// </summary>
internal class WhiteList
{
    internal static readonly List<string> Settings = new List<string> { "SEP", "SCD" };
}
}
