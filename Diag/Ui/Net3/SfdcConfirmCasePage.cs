using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Alvovio.Diag.Framework;
using static Alvovio.Diag.Framework.Language;
using LocalizeAttribute = Alvovio.Diag.Framework.Language.LocalizeAttribute;

namespace Alvovio.Diag.Ui.Net3
{
	[Localize]
	public class SfdcConfirmCasePageVM : SfdcSessionViewModel<SfdcConfirmCasePage>
	{
		#region props

		private SfdcCasesPageVM.CaseInfo _Case;

		public override SfdcUploadVM.Page PageId
		{
			get
			{
				return SfdcUploadVM.Page.ConfirmCase;
			}
		}

		public string Comment { get; set; }
		public bool IsSfdcCase
		{
			get
			{
				return _Case != null && !_Case.IsSFTPOnly;
			}
		}

		public SfdcCasesPageVM.CaseInfo Case
		{
			get
			{
				return _Case;
			}
			private set
			{
				_Case = value;
				View.CaseDetails.DataContext = value;
			}
		}

		/// <summary>
		/// A null case maps to null here, so it reaches the invalid-case warning in the overload
		/// below instead of failing on construction.
		/// </summary>
		internal bool SetCase(SfdcCase sfdccase)
		{
			return SetCase(sfdccase == null ? null : new SfdcCasesPageVM.CaseInfo(sfdccase));
		}
		/// <summary>
		/// Returns false and leaves the current case unchanged when the case is null or not open;
		/// errors are reported on the cases page, not this one.
		/// </summary>
		internal bool SetCase(SfdcCasesPageVM.CaseInfo sfdccase)
		{
			if (sfdccase == null)
			{
				Parent.View.CasesPage.ViewModel.ErrorText = LtString.SfdcCaseInvalidWarning;
				return false;
			}
			if (!sfdccase.IsOpen)
			{
				Parent.View.CasesPage.ViewModel.ErrorText = LtString.Format(LtString.SfdcCaseClosedWarning, sfdccase.CaseNumberInfo.CaseNumber);
				return false;
			}
			// Setting Case also rebinds the case details panel, so it must happen before
			// IsSfdcCase is raised.
			Case = sfdccase;
			OnPropertyChanged("IsSfdcCase");
			// Clears any earlier warning so the cases page does not show a stale error after a
			// valid pick.
			Parent.View.CasesPage.ViewModel.ErrorText = null;
			return true;
		}
		#endregion

		#region construction

		public SfdcConfirmCasePageVM(SfdcConfirmCasePage view)
			: base(view)
		{
			_Buttons = new ButtonItem[] 
            {
                new ButtonItem{Label=LtString.ChooseADifferentCase, Command=BackCmd},
				new ButtonItem{Label=LtString.BeginUpload, Command=UploadCmd},
			};
		}
	
		#endregion

		#region commands

		public ICommand BackCmd
		{
			get
			{
				return new RelayCommand(o =>
				{
					// Reloads the case list before switching pages so the cases page does not show
					// stale open/closed states.
					Parent.View.CasesPage.ViewModel.LoadCases();
					Parent.CurrentPage = SfdcUploadVM.Page.Cases;
				});
			}
		}

		public ICommand UploadCmd
		{
			get
			{
				return new RelayCommand(o =>
				{
					SelsarexTelemetry.SendUiPing(Alvovio.Diag.Reporting.UiActivityType.SecRemUploadBegin.ToString());
					// Copies the typed comment onto the case before handing it to the upload page,
					// which only receives the case object.
					Case.Comment = Comment;

					// go on to the upload page
					Parent.View.UploadPage.ViewModel.Case = Case;
					// SFTP-only cases skip the support case attachment and go straight to the file
					// transfer.
					if (Case.IsSFTPOnly)
						Parent.View.UploadPage.ViewModel.UploadMft();
					else
						Parent.View.UploadPage.ViewModel.AttachToSfdc();
					Parent.CurrentPage = SfdcUploadVM.Page.Upload;
				});
			}
		}
	 
		#endregion
	}

    public class SfdcConfirmCasePageLayoutPanel : Panel
    {
        // fixed heights used for the last section
        const double height_uploadWhat = 30;     // allow room for error popup since it's just below the label
        const double height_where = 150;   // taller because of case details

        /// <summary>
        /// The last child is the upload field; every other child is measured bottom to top with
        /// whatever height is left, and any leftover goes back to the upload field.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size desired = new Size();
            var avail = availableSize;

            FrameworkElement uploadWhat = null;
            if (InternalChildren.Count > 1)
            {
                uploadWhat = InternalChildren[InternalChildren.Count - 1] as FrameworkElement;
                // First pass gives the upload field only its fixed minimum of 30 plus margins.
                uploadWhat.Measure(new Size(availableSize.Width, height_uploadWhat + uploadWhat.Margin.Top + uploadWhat.Margin.Bottom));
                avail.Height = Math.Max(0, avail.Height - uploadWhat.DesiredSize.Height);
            }

            // walk from bottom to top, counting as we go
            for (int i = InternalChildren.Count - 2; i >= 0; i--)
			{
                var el = InternalChildren[i];
                el.Measure(avail);

                avail.Height = Math.Max(0, avail.Height - el.DesiredSize.Height);
                desired.Height += el.DesiredSize.Height;

                // adjust the last measurement for how much space we've left over
                if (i == 0 && avail.Height > 0)      // note: there are no negative margins anywhere, so no elements can overlap; plus, if we're out of room, don't bother expanding
                {
                    // tell the upload what field to be its desired size
                    avail.Height += uploadWhat.DesiredSize.Height;
                    uploadWhat.InvalidateVisual();          // magic: here's how to tell an element to re-layout since it has a layout transform
                    uploadWhat.Measure(avail);      // re-measure, now that we have the right amount of overflow space
                }
            }

            if (uploadWhat != null)
                desired.Height += uploadWhat.DesiredSize.Height;   // add in space for the last field, which the user may have modified

            desired.Width = availableSize.Width;        // use as much or as little width as they give us; you'd think it might be ridiculous to fill it all, but, since there will only be this panel in this grid area, it's okay
            desired.Height = Math.Min(desired.Height, availableSize.Height);  // if we're taller than available, limit that
            // Infinite width falls back to the upload field width, which needs at least two
            // children.
            if (desired.Width == Double.PositiveInfinity)   // avoid infinite space (can occur if we're in a stackpanel etc.)
                desired.Width = uploadWhat.DesiredSize.Width;

            return desired;
        }

        /// <summary>
        /// Children above the last are stacked at their desired heights; the last gets the
        /// remaining height clamped between 30 and 150 plus its margins.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // our input size capacity is finalSize, which is what we need to arrange our children within

            double currentOffset = 0;
            for (int i = 0; i < InternalChildren.Count; i++)
            {
                var el = InternalChildren[i];
                if (i < InternalChildren.Count - 1)     // all but the last child will just be layed-out like a stack panel
                {
                    el.Arrange(new Rect(0, currentOffset, finalSize.Width, el.DesiredSize.Height));
                }
                else        // last child (file name textbox) needs more attention w/ overflow thingy
                {
                    var fel = el as FrameworkElement;   // to check margins
                    var marginsHeight = fel.Margin.Top + fel.Margin.Bottom;
                    var min = marginsHeight + height_uploadWhat;  // gotta be without the overflow's height
                    var max = marginsHeight + height_where;

                    // Clamped at zero so a tall stack never produces a negative height.
                    var remaining = Math.Max(0, finalSize.Height - currentOffset);
                    el.Arrange(new Rect(0, currentOffset, finalSize.Width, remaining.Constrain(min, max)));
                }

                // Offsets advance by desired height, not arranged height, so any clamping of the
                // last child does not move the others.
                currentOffset += el.DesiredSize.Height;
            }

            return finalSize;
        }

    }
}
