/*
 * Decodes bytes to chars through a 256-entry table. Bytes 0 to 127 map to the same char code.
 * Bytes 128 to 255 take the 128 characters of the database variable AnsiCodePageMap, or '?' when
 * that value is absent or not exactly 128 characters long. One shared instance is built on first
 * request; only decoding works, and the encoding methods throw NotImplementedException.
 */
using System;
using System.Text;

namespace Alvovio.Diag.Framework {
  /// <summary>
  ///   We need an encoding that really changes the input array only for byte < 128 to
  ///   round trip the chars, i.e. no BOM, no 0-termination ..
  /// </summary>
  class AnsiConversionEncoding : Encoding {
    static AnsiConversionEncoding _Instance;
    char[] map = new char[256];

    AnsiConversionEncoding(CommonDb cdb) {
      for(int i = 0; i < 128; ++i) {
        map[i] = (char)i;
      }
      var db = cdb as Db;
      string ansi_cp_map = null;
      if(db != null) {
        ansi_cp_map = DbVar.Get(db, "AnsiCodePageMap", "");
      }
      // A non-Db argument leaves ansi_cp_map null, so every high byte becomes '?'.
      if(ansi_cp_map == null || ansi_cp_map.Length != 128) {
        for(int i = 128; i < 256; ++i) {
          map[i] = '?';
        }
      } else {
        for(int i = 128; i < 256; ++i) {
          map[i] = ansi_cp_map[i - 128];
        }
      }
    }

    public override int GetByteCount(char[] chars, int index, int count) {
      throw new NotImplementedException();
    }

    public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex) {
      throw new NotImplementedException();
    }

    public override int GetMaxByteCount(int charCount) {
      throw new NotImplementedException();
    }

    public override int GetCharCount(byte[] bytes, int index, int count) {
      return Math.Min(bytes.Length - index, count);
    }

    public override int GetMaxCharCount(int byteCount) {
      return byteCount;
    }

    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex) {
      // One char per byte, with the range clipped at the array end: index 2 and count 10 on a
      // 5-byte array give 3 chars.
      int byte_end = Math.Min(byteIndex + byteCount, bytes.Length);
      var i_char = charIndex;
      for(int i_byte = byteIndex; i_byte < byte_end; ++i_byte, ++i_char) {
        chars[i_char] = map[bytes[i_byte]];
      }
      return byte_end - byteIndex;
    }

    public static AnsiConversionEncoding GetInstance(CommonDb db) {
      // The first call fixes the map; later calls return that instance whatever db they pass.
      if(_Instance == null) {
        _Instance = new AnsiConversionEncoding(db);
      }
      return _Instance;
    }
  }
}
