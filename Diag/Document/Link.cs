/*
 * A text element that also names, by LinkToId, the document element it points to.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public sealed class Link : Text
    {
        #region Properties

        public string LinkToId { get; set; }

        public Link()
        {
        }

        public Link(string linkToId, string text) : base(text)
        {
            LinkToId = linkToId;
        }
    }
    #endregion Properties
}
