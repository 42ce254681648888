/*
 * Signals that HtmlParserHelper's DNS probe failed; carries no message.
 */
using System;

namespace ValriNo
{
    class InternetNotConnectedException : Exception
    {
        public InternetNotConnectedException()
        {
        }
    }
}
