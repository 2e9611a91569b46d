/*
 * Sends error reports through EnttTelemetry, tagged with the entry assembly version and the
 * current culture's two-letter language code. Optional name/value parameters are attached before
 * posting.
 */
using System.Threading;

namespace Alvovio.Diag.Framework {
  using System.Threading;

  class DbPingParameter {
    internal string Name {get; set;}
    internal string Value {get; set;}
    internal bool ReplaceFirstOccurrence {get; set;}

    internal DbPingParameter(string name, string value = null, bool replaceFirstOccurrence = true) {
      Name = name;
      Value = value;
      ReplaceFirstOccurrence = replaceFirstOccurrence;
    }
  }

  class DbPing {
    readonly EnttTelemetry _Ping;

    string Version {
      get {
        return System.Reflection.Assembly.GetEntryAssembly().GetName().Version.ToString();
      }
    }
    string Language {
      get {
        return Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
      }
    }

    internal DbPing(string module, string error) {
      _Ping = new EnttTelemetry("StDb", Version, error, module, null, Language);
    }

    internal void Send() {
      _Ping.postTelemetry(false);
    }

    /// <summary>
    /// All parameters are added before the single post, so they travel in one report; with none
    /// this is the same as Send().
    /// </summary>
    internal void Send(params DbPingParameter[] list) {
      foreach(var parameter in list) {
        _Ping.addExtendedParameter(parameter.Name, parameter.Value, parameter.ReplaceFirstOccurrence);
      }
      Send();
    }
  }
}
