/*
 * Converts the Alignment flags on a table's merged rows and merged columns into the Novacode
 * vertical and horizontal alignment values used for Word cells. Each method walks one of two
 * lookup tables and returns the first entry whose flag is set on the element's Alignment. The
 * boolean result tells whether any entry matched. When none matches, the out value is still
 * assigned a default (Top for vertical, both for horizontal), so callers should check the result
 * before using it. The row and column overloads share the same logic and differ only in the
 * receiver type.
 */
using System.Collections.Generic;
using Novacode;

namespace Alvovio.Diag.Document.Word
{
    internal static class AlignmentExtension
    {
        /// <summary>
        /// Vertical flags and their Novacode equivalents; VerticalMiddle becomes Center.
        /// </summary>
        private static Dictionary<Alignment, VerticalAlignment> _VerticalAlignments = new Dictionary<Alignment, VerticalAlignment>()
                                                                                          {
                                                                                              {Alignment.VerticalTop, VerticalAlignment.Top},
                                                                                              {Alignment.VerticalMiddle, VerticalAlignment.Center},
                                                                                              {Alignment.VerticalBottom, VerticalAlignment.Bottom},
                                                                                          };
        /// <summary>
        /// Horizontal flags and their Novacode equivalents; only left, center and right are mapped.
        /// </summary>
        private static Dictionary<Alignment, Novacode.Alignment> _HorizontalAlignments = new Dictionary<Alignment, Novacode.Alignment>()
                                                                                          {
                                                                                              {Alignment.HorizontalLeft, Novacode.Alignment.left},
                                                                                              {Alignment.HorizontalCenter, Novacode.Alignment.center},
                                                                                              {Alignment.HorizontalRight, Novacode.Alignment.right}
                                                                                          };

        /// <summary>
        /// Example: Alignment = HorizontalCenter | VerticalBottom gives Bottom and true. If several
        /// vertical flags are set, the first entry the enumeration reaches wins.
        /// </summary>
        internal static bool HasVerticalAlignment(this Table.MergeRow row, out VerticalAlignment vertical)
        {
            foreach(var pair in _VerticalAlignments)
            {
                if (row.Alignment.HasFlag(pair.Key))
                {
                    vertical = pair.Value;
                    return true;
                }
            }
            // An out parameter must be assigned on every path, so the no-match case still writes
            // Top.
            vertical = VerticalAlignment.Top;
            return false;
        }
        
        internal static bool HasHorizontalAlignment(this Table.MergeRow row, out Novacode.Alignment horizontal)
        {
            foreach (var pair in _HorizontalAlignments)
            {
                if (row.Alignment.HasFlag(pair.Key))
                {
                    horizontal = pair.Value;    
                    return true;
                }
            }
            // The no-match case writes both, which is not a value found in the lookup table.
            horizontal = Novacode.Alignment.both;
            return false;
        }
        internal static bool HasVerticalAlignment(this Table.MergeColumn column, out VerticalAlignment vertical)
        {
            foreach (var pair in _VerticalAlignments)
            {
                if (column.Alignment.HasFlag(pair.Key))
                {
                    vertical = pair.Value;
                    return true;
                }
            }
            vertical = VerticalAlignment.Top;
            return false;
        }

        internal static bool HasHorizontalAlignment(this Table.MergeColumn column, out Novacode.Alignment horizontal)
        {
            foreach (var pair in _HorizontalAlignments)
            {
                if (column.Alignment.HasFlag(pair.Key))
                {
                    horizontal = pair.Value;
                    return true;
                }
            }
            horizontal = Novacode.Alignment.both;
            return false;
        }
    }
}
