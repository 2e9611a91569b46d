/*
 * Holds a bookmark's Id and Text, set together by the two-argument constructor or separately.
 */
using System;

namespace Alvovio.Diag.Document
{
    [Serializable]
    public class Bookmark
    {
        public string Id { get; set; }
        public string Text { get; set; }

        public Bookmark() { }
        public Bookmark(string id, string text) { Id = id; Text = text; }
    }
}
