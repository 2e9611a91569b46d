/*
 * JdbcSettings holds the connection and query that JbcCmd serializes to JSON for the Java client.
 * JdbcSettingsDotNet adds local launch options: the Java executable, extra jars and -D system
 * properties for the client's command line.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Newtonsoft.Json;
using Alvovio.Help;

namespace Alvovio.Diag.Framework
{
  public class JdbcSettings
  {
      public string Driver;
      public string Url;
      public string Username;
      public string Password;

      [DefaultValue("")]
      public string Domain;
      public enum OperationType
    {
        Query
    };

    public OperationType Operation;
    public string Sql;
    
  }
  public class JdbcSettingsDotNet
  {
      public string Java;
      public string Jars;
      public List<string> DOptions;
      public JdbcSettings JdbcSettings;

      public string GetDOptionsAsString
      {
          get
          {
              // Null or empty gives an empty string, which GetCp checks before appending.
              if (DOptions == null || DOptions.Count == 0)
              {
                  return string.Empty;
              }

              var sb = new StringBuilder();
              foreach (var oneD in DOptions)
              {
                  // Each entry gets a -D prefix, so "x=1" becomes -Dx=1, and entries are joined
                  // with a space delimiter.
                  sb.AppendDelimited($"-D{oneD}", " ");
              }

              return sb.ToString();
          }
      }

  }
}
