using System.Collections;
using System.Collections.Generic;
using System.Text;
using Alvovio.Help;

namespace Alvovio.Diag.Ui.Net3
{
    /// <summary>
    /// Tells the result of copying threat items: the files that could not be copied with the
    /// reason (a text id), or that all were copied.
    /// </summary>
    public class CopyResultVM
    {
        private readonly List<KeyValuePair<string, string>> _Failures;

        public CopyResultVM(List<KeyValuePair<string, string>> failures)
        {
            _Failures = failures ?? new List<KeyValuePair<string, string>>();
        }

        public bool? ShowDialog()
        {
            if (_Failures.Count == 0)
            {
                LtMessageBox.Show("CopyFilesSucceeded_LT", null);
                return true;
            }
            var sb = new StringBuilder(LtStringEx.Translate("CopyFilesFailed_LT"));
            foreach (var failure in _Failures)
            {
                sb.AppendLine();
                sb.Append(failure.Key + ": " + LtStringEx.Translate(failure.Value));
            }
            LtMessageBox.Show(sb.ToString(), null);
            return false;
        }
    }

    /// <summary>
    /// A list of TFrom seen as a list of TTo (each item cast).
    /// </summary>
    public class EnumerableConverter<TFrom, TTo> : IEnumerable<TTo> where TFrom : TTo
    {
        private readonly IEnumerable<TFrom> _Items;

        public EnumerableConverter(IEnumerable<TFrom> items)
        {
            _Items = items;
        }

        public IEnumerator<TTo> GetEnumerator()
        {
            foreach (TFrom item in _Items)
                yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
