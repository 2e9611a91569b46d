/*
 * Tri-state check contract: a nullable IsChecked plus one event per state.
 */
using System;

namespace Alvovio.Diag.Ui
{
   public interface ICheckable
   {
      bool? IsChecked { get; set; }

      event EventHandler Checked;
      event EventHandler Unchecked;
      event EventHandler MadeIndeterminate;
   }
}
