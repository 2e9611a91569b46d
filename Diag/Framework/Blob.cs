/*
 * Stores byte arrays in the Blobs table together with their byte length and an encoding name, and
 * reads them back. Insert and update either take an encoding or work one out with DetectEncoding,
 * a heuristic over byte order marks, UTF-8 sequence rules, control characters and the spread of
 * zero bytes across even and odd offsets. ToString and TryToString decode with the stored
 * encoding. ANSI uses the table-driven decoder that GetBlob loads, so ANSI text decoded before any
 * GetBlob call falls back to the system default encoding.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace Alvovio.Diag.Framework {

  public class Blob {
    static string tableName = "Blobs";
    static string size_field = "Size_LTH";
    static string encoding_field = "Encoding_LTH";
    static string data_field = "Data_LTH";
    public byte[] data { get; private set; }

    public enum EncodingType {
      Binary, ASCII, ANSI, UTF8, Unicode, MBCS,
      // Raw bytes with no text encoding.
      None = Binary,
        // Other names callers use.
        Utf8 = UTF8, Utf16le = Unicode,
    }

    public EncodingType Encoding { get; private set; }

    /// <summary>
    /// The bytes and encoding of a stored blob, as GetBlob gives them.
    /// </summary>
    public class BlobDetail {
      public byte[] data;
      public EncodingType Encoding;
    }

    /// <summary>
    /// The detail shares the blob's byte array rather than copying it; a null blob gives null.
    /// </summary>
    public static implicit operator BlobDetail(Blob blob) {
      return blob == null ? null : new BlobDetail { data = blob.data, Encoding = blob.Encoding };
    }
    /// <summary>
    /// Reads back the name stored by InsertBlob and UpdateBlob; the match is case-sensitive, and
    /// any unlisted string, empty included, yields Binary.
    /// </summary>
    public static EncodingType ParseEncoding(String s) {
      switch(s) {
        case "ASCII": return EncodingType.ASCII;
        case "ANSI": return EncodingType.ANSI;
        case "UTF8": return EncodingType.UTF8;
        case "Unicode": return EncodingType.Unicode;
        case "MBCS": return EncodingType.MBCS;
        default: return EncodingType.Binary;
      }
    }
    /// <summary>
    /// Set by GetBlob to the shared table decoder and never reset, so once loaded it serves ANSI
    /// decoding for every Blob.
    /// </summary>
    static AnsiConversionEncoding AnsiEncoding = null;

    /// <summary>
    /// Binary blobs and any decoding failure come out as hex pairs separated by spaces, e.g. bytes
    /// 0x01 0xAB give "01 AB".
    /// </summary>
    public override string ToString() {
      try {
        switch(Encoding) {
          case EncodingType.ASCII: {
              return System.Text.Encoding.ASCII.GetString(data);
            }
          case EncodingType.ANSI: {
              System.Text.Encoding enc = AnsiEncoding;
              if(enc == null) { enc = System.Text.Encoding.Default; }
              return enc.GetString(data);
            }
          case EncodingType.MBCS: {
              return System.Text.Encoding.Default.GetString(data);
            }
          case EncodingType.Unicode: {
              return System.Text.Encoding.Unicode.GetString(data);
            }
          case EncodingType.UTF8: {
              return System.Text.Encoding.UTF8.GetString(data);
            }
          default: {
              return BitConverter.ToString(data).Replace('-', ' ');
            }
        }
      } catch(Exception) {
        return BitConverter.ToString(data).Replace('-', ' ');
      }
    }

    /// <summary>
    /// Same decoding as ToString, but Binary blobs and failures give false with an empty string
    /// instead of a hex dump.
    /// </summary>
    public bool TryToString(out string s) {
      try {
        switch(Encoding) {
          case EncodingType.ASCII: {
              s = System.Text.Encoding.ASCII.GetString(data);
              return true;
            }
          case EncodingType.ANSI: {
              System.Text.Encoding enc = AnsiEncoding;
              if(enc == null) { enc = System.Text.Encoding.Default; }
              s = enc.GetString(data);
              return true;
            }
          case EncodingType.MBCS: {
              s = System.Text.Encoding.Default.GetString(data);
              return true;
            }
          case EncodingType.Unicode: {
              s = System.Text.Encoding.Unicode.GetString(data);
              return true;
            }
          case EncodingType.UTF8: {
              s = System.Text.Encoding.UTF8.GetString(data);
              return true;
            }
          default: {
              break;
            }
        }
      } catch { }
      s = "";
      return false;
    }

    public static long InsertBlob(CommonDb db, byte[] data) {
      EncodingType detected_encoding;
      return InsertBlob(db, data, out detected_encoding);
    }

    public static long InsertBlob(CommonDb db, byte[] data, Blob.EncodingType encoding) {
      Blob b = new Blob(data, encoding);
      return b.InsertBlob(db);
    }

    /// <summary>
    /// A null array is stored as an empty blob, and an empty array is detected as ASCII.
    /// </summary>
    public static long InsertBlob(CommonDb db, byte[] data, out Blob.EncodingType detected_encoding) {
      if(data == null) { data = new byte[0]; }
      detected_encoding = DetectEncoding(data);
      Blob b = new Blob(data, detected_encoding);
      return b.InsertBlob(db);
    }

    public static bool UpdateBlob(CommonDb db, long rowId, byte[] data) {
      EncodingType detected_encoding;
      return UpdateBlob(db, rowId, data, out detected_encoding);
    }

    public static bool UpdateBlob(CommonDb db, long rowId, byte[] data, Blob.EncodingType encoding) {
      Blob b = new Blob(data, encoding);
      return b.UpdateBlob(db, rowId);
    }

    public static bool UpdateBlob(CommonDb db, long rowId, byte[] data, out Blob.EncodingType detected_encoding) {
      if(data == null) { data = new byte[0]; }
      detected_encoding = DetectEncoding(data);
      Blob b = new Blob(data, detected_encoding);
      return b.UpdateBlob(db, rowId);
    }

    long InsertBlob(CommonDb db) {
      using(Sql sql = new Sql(db, tableName)) {
        sql.AddField(size_field, new FieldValue(data.Length, false));
        sql.AddField(encoding_field, Encoding.ToString());
        sql.AddField(data_field, new FieldValue(data, false));
        return sql.Insert(DbException.Throw.Yes);
      }
    }

    bool UpdateBlob(CommonDb db, long rowId) {
      using(Sql sql = new Sql(db, tableName)) {
        sql.AddField(size_field, new FieldValue(data.Length, false));
        sql.AddField(encoding_field, Encoding.ToString());
        sql.AddField(data_field, new FieldValue(data, false));
        sql.Where.And("rowid", SqlWhere.Operator.Equal, rowId);
        sql.Update(DbException.Throw.Yes);
        return true;
      }
    }

    /// <summary>
    /// Column 0 is the encoding name and column 1 the bytes, following the SELECT order. When the
    /// query throws or finds no row (Rows[0] then throws), the exception is shown in a message box
    /// and null is returned.
    /// </summary>
    public static Blob GetBlob(CommonDb db, long rowId) {
      try {
        var dt = Sql.ExecuteRows(db,
                                 "SELECT " + encoding_field + ", " + data_field + " FROM " + tableName + " WHERE rowid=" + rowId,
                                 DbException.Throw.Yes);
        AnsiEncoding = AnsiConversionEncoding.GetInstance(db);
        return new Blob((byte[])dt.Rows[0].ItemArray[1], ParseEncoding(dt.Rows[0].ItemArray[0].ToString()));
      } catch(Exception ex) {
        SdMessageBox.Show("Exception: " + ex.Message + ex.StackTrace);
        return null;
      }
    }

    /// <summary>
    /// Reads the stored Size_LTH column rather than the data itself, and gives -1 on any exception.
    /// </summary>
    public static int GetBlobSize(CommonDb db, long rowId) {
      try {
        var size = Sql.ExecuteScalar<int>(db,
                                          "SELECT " + size_field + " FROM " + tableName + " WHERE rowid=" + rowId);
        return size;
      } catch(Exception) {
        return -1;
      }
    }

    /// <summary>
    /// Enum values outside the six main ones, such as a cast integer, are stored as Binary.
    /// </summary>
    internal Blob(byte[] data, Blob.EncodingType encoding) {
      this.data = data;
      switch(encoding) {
        case EncodingType.ASCII:
        case EncodingType.ANSI:
        case EncodingType.Binary:
        case EncodingType.Unicode:
        case EncodingType.UTF8:
        case EncodingType.MBCS: {
            Encoding = encoding;
            break;
          }
        default: {
            Encoding = EncodingType.Binary;
            break;
          }
      }
    }

    public static Blob.EncodingType DetectEncoding(byte[] data) {
      return DetectEncoding(data, 0, data.Length);
    }

    /// <summary>
    /// An FF FE or FE FF start gives Unicode, and EF BB BF gives UTF8. Otherwise one pass counts
    /// features. The bytes count as text when the zeros are not lopsided between offsets and
    /// control bytes are at most one percent of length. A null array, or an offset at or past the
    /// end, gives ASCII. Thresholds use the length argument, not the clipped range.
    /// </summary>
    public static Blob.EncodingType DetectEncoding(byte[] data, int offset, int length) {
      if(data == null || data.Length <= offset) {
        return EncodingType.ASCII;
      }
      int end = Math.Min(offset + length, data.Length);
      if(end > offset + 1) {
        if(data[offset] == 0xFF && data[offset + 1] == 0xFE) {
          return EncodingType.Unicode; // BOM (LSB)
        }
        if(data[offset] == 0xFE && data[offset + 1] == 0xFF) {
          return EncodingType.Unicode; // BOM (MSB)
        }
      }
      if(end > offset + 2 && data[offset] == 0xEF && data[offset + 1] == 0xBB && data[offset + 2] == 0xBF) {
        return EncodingType.UTF8; // BOM (UTF8)
      }
      bool utf8 = true;
      bool ascii = true;
      // odd_length is true when length is even. The null-byte counts below are only kept in that
      // case, and UTF-16 is only considered then.
      bool odd_length = ((length & 1) == 0);
      int even_zero = 0;
      int odd_zero = 0;
      int odd_weird = 0;
      int even_null_byte = 0;
      int odd_null_byte = 0;
      // Counts the UTF-8 continuation bytes still owed by the last lead byte. 0xC2 to 0xDF owe
      // one, 0xE0 to 0xEF owe two, and 0x80 to 0xBF pay one. For C3 A9 the count goes 1 then 0, so
      // the pair passes. A lead byte while bytes are owed, an overdraw, 0xC0, 0xC1 or anything
      // from 0xF0 up clears utf8.
      int utf8_expectation = 0;
      for(int i = offset; i < end; ++i) {
        byte b = data[i];
        // A zero counts only next to a non-zero byte: odd_zero for a zero at an odd offset after a
        // non-zero, even_zero for a zero at an even offset before one.
        if(b == 0) {
          if(((i - offset) & 1) == 1) {
            if(data[i - 1] != 0) {
              ++odd_zero; // Either it's an ANSI string or a LSB-UTF16
            }
          } else {
            if(end > i + 1 && data[i + 1] != 0) {
              ++even_zero; // Either it's an ANSI string or a MSB-UTF16
            }
          }
          if((utf8_expectation) != 0) {
            utf8 = false;
          }
        } else {
          // Control bytes other than tab, LF and CR count as weird. With even length, one sharing
          // its two-byte pair with a zero feeds even_null_byte or odd_null_byte.
          if(b < 32 && b != 9 && b != 10 && b != 13) {
            ++odd_weird;
            if(odd_length) {
              if(((i - offset) & 1) == 1) {
                if(data[i - 1] == 0) {
                  ++even_null_byte;
                }
              } else {
                if(end > i + 1 && data[i + 1] == 0) {
                  ++odd_null_byte;
                }
              }
            }
            if(utf8_expectation != 0) {
              utf8 = false;
            }
          } else {
            if(b > 127) {
              ascii = false;
              if(utf8) {
                if(b < 0xC0) {
                  --utf8_expectation;
                  if(utf8_expectation < 0) {
                    utf8 = false;
                  }
                } else {
                  if(b < 0xC2) {
                    utf8 = false;
                  } else {
                    if(b < 0xE0) {
                      if(utf8_expectation != 0) {
                        utf8 = false;
                      }
                      utf8_expectation = 1;
                    } else {
                      if(b < 0xF0) {
                        if(utf8_expectation != 0) {
                          utf8 = false;
                        }
                        utf8_expectation = 2;
                      } else {
                        utf8 = false;
                      }
                    }
                  }
                }
              }
            } else if(utf8_expectation != 0) {
              utf8 = false;
            }
          }
        }
      }
      if(utf8_expectation != 0) {
        utf8 = false;
      }
      bool sparse = false;
      // Integer division means one count must reach ten times the other plus ten, e.g. 10 against
      // 0 or 20 against 1; no zeros at all is not sparse.
      if(even_zero / 10 > odd_zero || odd_zero / 10 > even_zero) {
        sparse = true;
      }
      // With length 300, up to 3 control bytes are tolerated; below length 100, a single one
      // already rules out text.
      if(sparse == false && odd_weird <= length / 100) {
        // It's probably single- or multi-byte text
        if(ascii) { return EncodingType.ASCII; }
        if(utf8) { return EncodingType.UTF8; }
        // Non-ASCII bytes that fail the UTF-8 rules are labelled by the system default code page:
        // ANSI if it is single-byte, MBCS otherwise.
        return (System.Text.Encoding.Default.IsSingleByte) ? EncodingType.ANSI : EncodingType.MBCS;
      }
      // Take 400 bytes of letter/zero pairs: odd_zero is 200, so they are sparse. 200 exceeds both
      // 10 and 400/6 = 66, and 0 control bytes beside zeros is under 400/200 = 2, so the result is
      // Unicode. The same pattern in 40 bytes yields Binary, because 40/200 is 0.
      if(odd_length) {
        if(even_zero > 10 && even_zero > length / 6) {
          if(even_null_byte < length / 200) {
            return EncodingType.Unicode; // LSB
          }
        } else {
          if(odd_zero > 10 && odd_zero > length / 6) {
            if(odd_null_byte < length / 200) {
              return EncodingType.Unicode; // MSB
            }
          }
        }
      }
      return EncodingType.Binary;
    }
    /// <summary>
    /// Only the shared ASCII and Unicode instances are recognised, by reference; every other
    /// encoding, UTF-8 included, maps to Binary.
    /// </summary>
    public static Blob.EncodingType Convert(System.Text.Encoding encoding) {
      if(encoding == System.Text.Encoding.ASCII) { return EncodingType.ASCII; }
      if(encoding == System.Text.Encoding.Unicode) { return EncodingType.Unicode; }
      return EncodingType.Binary;
    }
  }
}
