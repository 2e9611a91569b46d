/*
 * A chart drawn as bars, with a title text and a vertical or horizontal orientation.
 */
using System;
using System.Xml.Serialization;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class BarChart : Chart
    {
        public Text Title { get; set; }
        public OrientationType Orientation { get; set; }

        public enum OrientationType { Vertical, Horizontal }
    }
}
