/*
 * Thrown by HtmlParserHelper.TryFind when no host key matches; carries no message.
 */
using System;

namespace ValriNo
{
    class UnsupportedSiteException : Exception
    {
        public UnsupportedSiteException()
        {
        }
    }
}
