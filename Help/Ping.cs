/*
 * Builds and sends a telemetry ping. Product, version, machine and session come from
 * PingSingleton, error, module and extra parameters are set by the caller, and the language comes
 * from the current thread's culture, mapped through a fixed table. Send turns the ping into an
 * EnttTelemetry through Create, adds the sequence number and the error count, and posts it. The
 * sequence number is static, so all Ping instances share one counter, guarded by _PingSeqNumLock.
 */
using System.Collections.Generic;
using System.Threading;
using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
  public abstract class Ping : IPing
  {
    static readonly object _PingSeqNumLock = new object();
    static int _PingSeqNum;
    static Dictionary<string, string> _CEDLanguages = new Dictionary<string, string>
    {
      { "pt", "brazilian" },
      { "zh", "chinese_simple" },
      { "en", "english" },
      { "fr", "french" },
      { "de", "german" },
      { "it", "italian" },
      { "ja", "japanese" },
      { "ru", "russian" },
      { "es", "spanish" },
      { "sv", "swedish" },
    };

    public static int PingSeq
    {
      get
      {
        lock( _PingSeqNumLock )
        {
          return _PingSeqNum;
        }
      }
      set
      {
        lock( _PingSeqNumLock )
        {
          // The setter can only raise the counter; for example, setting 5 while the counter holds
          // 7 leaves it at 7.
          if( value > _PingSeqNum )
          {
            _PingSeqNum = value;
          }
        }
      }
    }

    public virtual string Language
    {
      get
      {
        return Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
      }
    }

    public string CEDLanguage
    {
      get
      {
        string cedLanguage;

        // A code that is not in the table, for example "nl", is returned unchanged.
        if( _CEDLanguages.TryGetValue( Language, out cedLanguage ) )
        {
          return cedLanguage;
        }

        return Language;
      }
    }

    public string MachineId
    {
      get { return PingSingleton.Current.MachineId; }
    }

    public string SessionId
    {
      get { return PingSingleton.Current.SessionId; }
    }

    public string Version
    {
      get { return PingSingleton.Current.Version; }
    }

    public string Product
    {
      get { return PingSingleton.Current.Product; }
    }

    public string Error
    { get; set; }
    public string Module
    { get; set; }
    public List<Parameter> ParameterList
    { get; set; }

    public bool ReplaceFirstOccurrence
    { get; set; }

    public bool Secure
    { get; set; }

    protected Ping()
    {
      ParameterList = new List<Parameter>();
      // By default, an extended parameter replaces the first one with the same name.
      ReplaceFirstOccurrence = true;
    }

    public virtual void Send()
    {
      EnttTelemetry t = Create( this );

      // The number is read and incremented under the same lock, so two sends at once never carry
      // the same number.
      lock( _PingSeqNumLock )
      {
        t.addExtendedParameter( "SilentPingSeq", _PingSeqNum.ToString(), true );
        _PingSeqNum++;
      }

      t.addExtendedParameter( "SilentPingErrors", t.GetPingErrors().ToString(), true );

      t.postTelemetry( Secure );
    }

    public bool GetKnowledgeUrl( out string redirectUrl, bool useHttps = false, int timeoutMs = 10000 )
    {
      return Create( this ).getKnowledgeURL( out redirectUrl, useHttps, timeoutMs );
    }

    public static EnttTelemetry Create( IPing iPing )
    {
      EnttTelemetry t = new EnttTelemetry( iPing.Product, iPing.Version, iPing.Error, iPing.Module, iPing.SessionId, iPing.Language );
      foreach( Parameter p in iPing.ParameterList )
      {
        t.addExtendedParameter( p.Name, p.Value, iPing.ReplaceFirstOccurrence );
      }

      return t;
    }
  }
}
