/*
 * Integer point, size and rectangle value types with a colon-separated text form.
 * Rectangle.ToString produces "x:y:width:height", which is exactly the four-part form the string
 * constructor parses back.
 */
using System;
using System.Windows;

namespace Alvovio.Diag.Os
{
    public struct Point
    {
        public int x;
        public int y;

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public override string ToString()
        {
            return x.ToString() + ":" + y;
        }
    }
    public struct Size
    {
        public int width;
        public int height;

        public Size(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        /// <summary>
        /// True only when both dimensions are strictly smaller. For example, 10x20 against 10x30
        /// gives false because the widths are equal.
        /// </summary>
        public bool IsSmallerThan(Size that)
        {
            return this.width < that.width && this.height < that.height;
        }
        public override string ToString()
        {
            return width.ToString() + ":" + height;
        }
    }

    public struct Rectangle
    {
        public Point origin;
        public Size size;

        public Rectangle(int x, int y, int width, int height)
        {
            origin = new Point(x, y);
            size = new Size(width, height);
        }
        public override string ToString()
        {
            return origin.ToString() + ":" + size.ToString();
        }

        /// <summary>
        /// The origin's y comes from the source rectangle's Bottom edge, not its Top.
        /// </summary>
        public Rectangle(System.Drawing.Rectangle rect)
            : this(rect.Left, rect.Bottom, rect.Width, rect.Height)
        {
        }

        /// <summary>
        /// Only the first four colon-separated parts are read. Too few parts, a non-integer part or
        /// a null string leaves both origin and size all zeros, even if the origin had already
        /// parsed; for example, "1:2:3" gives 0:0:0:0.
        /// </summary>
        public Rectangle(string str)
        {
            try
            {
                string[] items = str.Split(new char[] { ':' });
                origin = new Point(int.Parse(items[0]), int.Parse(items[1]));
                size = new Size(int.Parse(items[2]), int.Parse(items[3]));
            }
            // These happen when there's bad input.
            catch { origin = new Point(); size = new Size(); }
        }
    }
}
