/*
 * Code-behind for the NoRep view. The constructor only loads the view's XAML content.
 */
using Alvovio.Diag.Smr;
using Alvovio.Diag.Framework;
using System.Windows;
using System.Windows.Controls;

namespace Alvovio.Diag.Ui.Net3.ThreatReport
{
    /// <summary>
    /// Interaction logic for NoRep.xaml
    /// </summary>
    public partial class NoRep
    {
        public NoRep()
        {
            InitializeComponent();
        }
    }
}
