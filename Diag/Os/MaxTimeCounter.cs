using System;
using System.Diagnostics;
using Alvovio.Diag.Framework;

namespace Alvovio.Diag.Os
{
    /// <summary>
    /// The operations whose longest run is kept.
    /// </summary>
    public enum ECounterType
    {
        ScDateTimeAccuracy,
    }

    /// <summary>
    /// Times one run of an operation from its creation to Dispose, and keeps the longest run of
    /// its type in the report database: DbVar "MaxTime." + type, in milliseconds.
    /// </summary>
    public sealed class MaxTimeCounter : IDisposable
    {
        readonly Db _Db;
        readonly string _Name;
        readonly Stopwatch _Watch = Stopwatch.StartNew();

        public MaxTimeCounter(Db db, ECounterType type)
        {
            _Db = db;
            _Name = "MaxTime." + type;
        }

        public void Dispose()
        {
            if (!_Watch.IsRunning) return;
            _Watch.Stop();
            if (_Watch.ElapsedMilliseconds >= DbVar.Get<long>(_Db, _Name, -1))
                DbVar.Set(_Db, _Name, _Watch.ElapsedMilliseconds);
        }
    }

    public partial class ScDateTimeAccuracy
    {
        MaxTimeCounter GetMaxTimeCounter(ECounterType type)
        {
            return new MaxTimeCounter(Db, type);
        }
    }
}
