using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using Alvovio.Diag.Tables;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// This class is the element to set the color of text after the status.
    /// </summary>
    public class ElementStatus
    {
        /// <summary>
        /// Whether to use the status to set the color. The predefined status color can be 
        /// set.
        /// </summary>
        public bool UseStatus { get; set; }

        /// <summary>
        /// The status that decide which color to use.
        /// </summary>
        public SdRptTbl.StatusType Status { get; set; }

        /// <summary>
        /// Choose which part of text that use the color.
        /// </summary>
        public ColorType TextColor { get; set; }

        /// <summary>
        /// Specifies if the status be included in the text or just
        /// as color.
        /// </summary>
        public bool AddStatusToText { get; set; }

        #region Color infos
        /// <summary>
        /// Brush for Ok Status
        /// </summary>
        public Brush BrushOk { get; set; }

        /// <summary>
        /// Brush for Warning Status
        /// </summary>
        public Brush BrushWarning { get; set; }

        /// <summary>
        /// Brush for Error Status
        /// </summary>
        public Brush BrushError { get; set; }

        /// <summary>
        /// Brust for No Data Status
        /// </summary>
        public Brush BrushNoData { get; set; }

        #endregion
        /// <summary>
        /// Default colours: green for Ok, yellow for Warning, red for Error, blue for NoData.
        /// </summary>
        public ElementStatus()
        {
            BrushOk = new SolidColorBrush(Colors.Green);
            BrushWarning = new SolidColorBrush(Colors.Yellow);
            BrushError = new SolidColorBrush(Colors.Red);
            BrushNoData = new SolidColorBrush(Colors.Blue);

            // Only the foreground is coloured, and the status name is not added to the text,
            // unless set otherwise.
            TextColor = ColorType.Foreground; //By default, set the text color.
            AddStatusToText = false;
        }

        /// <summary>
        /// Sets the color to the text element by the status and specified TextColor type.
        /// </summary>
        /// <param name="textElement"></param>
        internal void SetColor(TextElement textElement)
        {
            Brush brush = ColorBrush();
            if (TextColor == ColorType.Background)
                textElement.Background = brush;
            else
                textElement.Foreground = brush;
        }

        /// <summary>
        /// Sets the color to the run by the status and specified TextColor type.
        /// </summary>
        /// <param name="run"></param>
        internal void SetColor(Run run)
        {
            // The cast makes the TextElement overload run instead of calling this overload again.
            SetColor( (TextElement) run);

            if (AddStatusToText)
            {
                // Prefixes the status, for example "[Error]  Disk full". Calling this again adds a
                // second prefix.
                run.Text = string.Format("[{0}]  {1}", Status.ToString(), run.Text);
            }

        }

        /// <summary>
        /// Sets the color to the text element by the status and specified TextColor type.
        /// </summary>
        /// <param name="textBlock"></param>
        internal void SetColor(TextBlock textBlock)
        {
            Brush brush = ColorBrush();
            if (TextColor == ColorType.Background)
                textBlock.Background = brush;
            else
                textBlock.Foreground = brush;

            if (AddStatusToText)
            {
                // Same prefix as for a Run; repeated calls stack prefixes too.
                textBlock.Text = string.Format("[{0}]  {1}", Status.ToString(), textBlock.Text);
            }

        }

        /// <summary>
        /// Row colouring never changes the text, even when AddStatusToText is set.
        /// </summary>
        internal void SetColor(TableRow row)
        {
            Brush brush = ColorBrush();
            if (TextColor == ColorType.Background)
                row.Background = brush;
            else
                row.Foreground = brush;
        }

        private Brush ColorBrush()
        {
            Brush brush = null;
            switch (Status)
            {
                case SdRptTbl.StatusType.NoData:
                    brush = BrushNoData;
                    break;
                
                case SdRptTbl.StatusType.Ok:
                    brush = BrushOk;
                    break;
                
                case SdRptTbl.StatusType.Warning:
                    brush = BrushWarning;
                    break;
                
                case SdRptTbl.StatusType.Error:
                    brush = BrushError;
                    break;
                
                default:
                    // A status with no brush of its own falls back to black.
                    brush = new SolidColorBrush(Colors.Black);
                    break;
            }

            return brush;
        }

        /// <summary>
        /// Which section of text to apply the color.
        /// </summary>
        public enum ColorType
        {
            /// <summary>
            /// Background
            /// </summary>
            Background,//The backgroud of text
            /// <summary>
            /// Foreground 
            /// </summary>
            Foreground,//The foreground of text
        }
    }
}
