using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;

namespace Alvovio.Diag.Smr
{
    /// <summary>
    /// Shows a file's stored attributes (FsFiles.Attributes_LTH) as letters, e.g. 0x23 gives
    /// "RHA": R read-only, H hidden, S system, D directory, A archive, T temporary, C compressed,
    /// E encrypted.
    /// </summary>
    public class FileAttributesToLettersConverter : TypeConverter
    {
        static readonly FileAttributes[] Flags = { FileAttributes.ReadOnly, FileAttributes.Hidden, FileAttributes.System, FileAttributes.Directory,
            FileAttributes.Archive, FileAttributes.Temporary, FileAttributes.Compressed, FileAttributes.Encrypted };
        const string Letters = "RHSDATCE";

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string) || value == null || value is DBNull)
                return base.ConvertTo(context, culture, value, destinationType);
            var attributes = (FileAttributes)System.Convert.ToInt64(value, CultureInfo.InvariantCulture);
            var text = new StringBuilder();
            for (int i = 0; i < Flags.Length; i++)
                if ((attributes & Flags[i]) != 0)
                    text.Append(Letters[i]);
            return text.ToString();
        }
    }
}
