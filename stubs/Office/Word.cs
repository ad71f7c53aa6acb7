// Stand-in for the Word object model (Microsoft.Office.Interop.Word) as an Outlook inspector's WordEditor:
// a document over the item's body HTML, with ranges that collapse and take formatted text as Word does.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public enum WdCollapseDirection { wdCollapseEnd = 0, wdCollapseStart = 1 }

    public class Document
    {
        private readonly Func<string> _read;
        private readonly Action<string> _write;

        internal Document(Func<string> read, Action<string> write)
        {
            _read = read;
            _write = write;
        }

        internal string Html { get => _read() ?? ""; set => _write(value); }

        /// <summary>The whole body.</summary>
        public Range Content => new Range(this, 0, Html.Length);
    }

    /// <summary>A stretch of the document's HTML, from Start to End.</summary>
    public class Range
    {
        private readonly Document _document;
        private int _start, _end;

        internal Range(Document document, int start, int end)
        {
            _document = document;
            _start = start;
            _end = end;
        }

        private string Html => _document.Html.Substring(_start, _end - _start);

        /// <summary>The plain text of the range.</summary>
        public string Text => WebUtility.HtmlDecode(Regex.Replace(Html, "<[^>]*>", ""));

        /// <summary>Get: the range with its formatting; set: replaces the range with the given range's content.</summary>
        public Range FormattedText
        {
            get => this;
            set
            {
                var html = value.Html;
                _document.Html = _document.Html.Remove(_start, _end - _start).Insert(_start, html);
                _end = _start + html.Length;
            }
        }

        public void Collapse(ref object Direction)
        {
            if (Convert.ToInt32(Direction) == (int)WdCollapseDirection.wdCollapseStart) _end = _start;
            else _start = _end;
        }
    }
}
