/*
 * Window class whose constructor only loads its XAML-defined layout; CreateWordDocVM, which is
 * typed to this window, holds the state and commands.
 */
using System.Windows;
using Alvovio.Diag.Document;
using Alvovio.Diag.Document.Word;
using Alvovio.Diag.Framework;
using Alvovio.Diag.Framework.WinApi;
using Alvovio.Diag.Ui.Net3;
using Alvovio.Help;
using Microsoft.Win32;
using Alvovio.Diag.Ui.Net4;

namespace Alvovio.Diag.Ui.Net4
{
    public partial class CreateWordDoc : Window
    {
        public CreateWordDoc()
        {
            InitializeComponent();
        }
    }
}
