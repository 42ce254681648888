/*
 * Gathers static helpers that scan strings for text between markers, pull element text or
 * attribute values out of XML fetched over HTTP, read byte ranges from files or URLs, ask a URL
 * for its length, and turn duration, size and encoded text into plain values. Most methods report
 * success as a bool and hand results back through ref parameters, and many catch exceptions and
 * return false instead. The getHtmlElement overloads are the shared scanner: the plain
 * four-argument form forwards to the addPos form with zero, and isExpressionExist builds its check
 * on it. The XML parsers get their text from HTTPOperations.requestSource, and the HTTP helpers
 * build requests through GlobalSettings.HttpGen.Instance(). Misc itself has no fields, so nothing
 * is kept between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml;

namespace ValriNo
{
    public static class Misc
    {
        // Html operations
        public static bool getHtmlElement(string htmlDoc, string startExpr, string finalExpr, ref string htmlElement, ref int finalExprPos)
        {
            // Matching is done by position with Substring compares, so a null htmlDoc, or a null
            // finalExpr when startExpr is null, throws inside the try and comes back as false with
            // htmlElement untouched.
            try
            {
                // Find 'finalExpression' from the beginning of the 'htmlDoc'
                if (startExpr == null)
                {
                    // With no start marker the result is everything before the first finalExpr,
                    // e.g. "abc</td>x" with "</td>" gives "abc" and finalExprPos 3.
                    for (int j = 0; j < htmlDoc.Length; ++j)
                    {
                        if (j + finalExpr.Length <= htmlDoc.Length)
                        {
                            if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                            {
                                htmlElement = htmlDoc.Substring(0, j);
                                finalExprPos = j;
                                return true;
                            }
                        }
                        else
                        {
                            // Once finalExpr can no longer fit in the remaining text it cannot
                            // occur later either, so the scan stops here.
                            htmlElement = null;
                            return false;
                        }
                    }
                }
                else // There are both 'startExpression' and 'finalExpression' are applied
                {
                    for (int i = 0; i < htmlDoc.Length; ++i)
                    {
                        if (i + startExpr.Length <= htmlDoc.Length)
                        {
                            // Only the first occurrence of startExpr is used: if no finalExpr
                            // follows it, the inner loop returns false rather than moving on to a
                            // later startExpr.
                            if (htmlDoc.Substring(i, startExpr.Length).Equals(startExpr))
                            {
                                // A null finalExpr means everything after startExpr up to the end;
                                // finalExprPos is left unchanged in this case.
                                if (finalExpr == null)
                                {
                                    htmlElement = htmlDoc.Substring(i + startExpr.Length, htmlDoc.Length - i - startExpr.Length);
                                    return true;
                                }
                                for (int j = i + startExpr.Length; j < htmlDoc.Length; ++j)
                                {
                                    if (j + finalExpr.Length <= htmlDoc.Length)
                                    {
                                        if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                                        {
                                            // Example: "<b>12</b>" with "<b>" and "</b>" finds i 0
                                            // and j 5, giving Substring(3, 2) = "12" and
                                            // finalExprPos 5.
                                            htmlElement = htmlDoc.Substring(i + startExpr.Length, j - i - startExpr.Length);
                                            finalExprPos = j;
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        htmlElement = null;
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            htmlElement = null;
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Callers that do not need the end position get it through a throwaway local; with addPos
        /// zero the result matches the overload above.
        /// </summary>
        public static bool getHtmlElement(string htmlDoc, string startExpr, string finalExpr, ref string htmlElement)
        {
            int finalExprPos = 0;
            return Misc.getHtmlElement(htmlDoc, startExpr, finalExpr, 0, ref htmlElement, ref finalExprPos);
        }
        /// <summary>
        /// Lets callers ask for addPos extra characters without caring where finalExpr was found.
        /// </summary>
        public static bool getHtmlElement(string htmlDoc, string startExpr, string finalExpr, int addPos, ref string htmlElement)
        {
            int finalExprPos = 0;
            return Misc.getHtmlElement(htmlDoc, startExpr, finalExpr, addPos, ref htmlElement, ref finalExprPos);
        }
        /// <summary>
        /// Same scan as the first overload, but the returned text runs addPos characters further
        /// from the start of finalExpr, so an addPos equal to finalExpr.Length keeps the end marker
        /// in the result.
        /// </summary>
        public static bool getHtmlElement(string htmlDoc, string startExpr, string finalExpr, int addPos, ref string htmlElement, ref int finalExprPos)
        {
            try
            {
                // Find 'finalExpresssion' from the beginning of the 'htmlDoc'
                if (startExpr == null)
                {
                    for (int j = 0; j < htmlDoc.Length; ++j)
                    {
                        // The fit test includes addPos, so a match only counts when at least
                        // addPos more characters follow the end of finalExpr; otherwise the call
                        // returns false.
                        if (j + finalExpr.Length + addPos <= htmlDoc.Length)
                        {
                            if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                            {
                                htmlElement = htmlDoc.Substring(0, j + addPos);
                                finalExprPos = j;
                                return true;
                            }
                        }
                        else
                        {
                            htmlElement = null;
                            return false;
                        }
                    }
                }
                else // There are both 'startExpression' and 'finalExpression' are applied
                {
                    for (int i = 0; i < htmlDoc.Length; ++i)
                    {
                        if (i + startExpr.Length <= htmlDoc.Length)
                        {
                            if (htmlDoc.Substring(i, startExpr.Length).Equals(startExpr))
                            {
                                if (finalExpr == null)
                                {
                                    htmlElement = htmlDoc.Substring(i + startExpr.Length, htmlDoc.Length - i - startExpr.Length);
                                    return true;
                                }
                                for (int j = i + startExpr.Length; j < htmlDoc.Length; ++j)
                                {
                                    if (j + finalExpr.Length + addPos <= htmlDoc.Length)
                                    {
                                        if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                                        {
                                            // Example: "<b>12</b>rest" with "<b>", "</b>" and
                                            // addPos 4 finds j 5; 5 + 4 + 4 = 13 fits the 13
                                            // characters, and Substring(3, 2 + 4) returns
                                            // "12</b>".
                                            htmlElement = htmlDoc.Substring(i + startExpr.Length, j - i - startExpr.Length + addPos);
                                            finalExprPos = j;
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        htmlElement = null;
                                        return false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            htmlElement = null;
                            return false;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Checks for an expression made of a name, one separator character and a final character,
        /// e.g. "width =": the first expression.Length - 2 characters start the search, the last
        /// character ends it, and the text found between them must equal the second-last character.
        /// Both the return value and isExist are false on any miss.
        /// </summary>
        public static bool isExpressionExist(string htmlDocument, string expression, ref bool isExist)
        {
            if (htmlDocument == null || expression == null)
            {
                isExist = false;
                return false;
            }
            // An expression shorter than two characters makes Substring throw, which is caught and
            // reported as false with isExist left as it was.
            try
            {
                string htmlSeq = null;
                bool rtVal = true;

                // Last point must be '=' and before '=' must be 1 blank space
                if (!(rtVal = Misc.getHtmlElement(htmlDocument, expression.Substring(0, expression.Length - 2), expression.Substring(expression.Length - 1), ref htmlSeq))) 
                {
                    isExist = false;
                    return rtVal;
                }
                if (!htmlSeq.Equals(expression.Substring(expression.Length - 2, 1)))
                {
                    isExist = false;
                    return false;
                }
                isExist = true;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Fetches the XML at xmlURL, requires exactly one element named tagName, and copies the
        /// values of its attributes whose names appear in attributeList into a new valueTable keyed
        /// by those names. It succeeds only when every listed name was found.
        /// </summary>
        public static bool parseXML(string xmlURL, string tagName, List<string> attributeList, ref Hashtable valueTable)
        {
            if (xmlURL == null || tagName == null || attributeList == null || attributeList.Count == 0)
            {
                return false;
            }
            try
            {
                valueTable = new Hashtable();
                string xmlContent = null;
                HTTPOperations.requestSource(xmlURL, ref xmlContent);
                StringReader xmlStream = new StringReader(xmlContent);

                XmlDocument xmlDoc = new XmlDocument();
                // A null XmlResolver stops the document from fetching external DTDs or entities
                // while it loads.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlStream);
                XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(tagName);
                if (xmlNodeList == null || xmlNodeList.Count == 0)
                {
                    return false;
                }
                // More than one matching element is treated as failure rather than picking the
                // first.
                if (xmlNodeList.Count != 1)
                {
                    return false;
                }
                XmlAttributeCollection xmlAttributeCol = xmlNodeList[0].Attributes;
                if (xmlAttributeCol == null || xmlAttributeCol.Count == 0)
                {
                    return false;
                }
                // Each attribute of the element is paired with the first equal name in
                // attributeList; a name listed twice is filled only once, so the count check below
                // then fails.
                for (int i = 0; i < xmlAttributeCol.Count; ++i)
                {
                    for (int j = 0; j < attributeList.Count; ++j)
                    {
                        if (xmlAttributeCol[i].Name.Equals(attributeList[j]))
                        {
                            valueTable.Add(attributeList[j], xmlAttributeCol[i].Value);
                            break;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            // Comparing counts is how all-found is judged, e.g. asking for "a" and "b" when only
            // "a" exists gives 2 against 1 and returns false.
            if (valueTable == null || valueTable.Count == 0 || attributeList.Count != valueTable.Count)
            {
                return false;
            }
            return true; // Means that every elements had been found in the attribute list
        }
        /// <summary>
        /// Reads the inner text of the first element for each name in nodeArr and adds it to
        /// valueTable under that name. An existing valueTable is reused, not cleared, so earlier
        /// entries count toward the final size check, and a name already present makes Add throw
        /// and the call return false.
        /// </summary>
        public static bool parseXmlValues(string xmlURL, List<string> nodeArr, ref Hashtable valueTable)
        {
            if (xmlURL == null || nodeArr == null || nodeArr.Count == 0)
            {
                return false;
            }
            try
            {
                string xmlContent = null;
                HTTPOperations.requestSource(xmlURL, ref xmlContent);
                // Leading blanks before an XML declaration would make Load fail; if xmlContent is
                // still null, TrimStart throws here and the call returns false.
                xmlContent = xmlContent.TrimStart(new char[] { ' ', '\t' }); // Remove space and tab characters before '<' character
                StringReader xmlStream = new StringReader(xmlContent);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlStream);
                for (int i = 0; i < nodeArr.Count; ++i)
                {
                    XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(nodeArr[i]);
                    // A missing name stops the whole parse with false, but entries added before it
                    // stay in valueTable.
                    if (xmlNodeList == null || xmlNodeList.Count == 0)
                    {
                        return false;
                    }
                    if (valueTable == null)
                    {
                        valueTable = new Hashtable();
                    }
                    valueTable.Add(nodeArr[i], xmlNodeList[0].InnerText);
                }
            }
            catch
            {
                return false;
            }
            if (valueTable == null || valueTable.Count == 0 || nodeArr.Count != valueTable.Count)
            {
                return false;
            }
            return true; // Means that every elements had been found in the node array
        }
        /// <summary>
        /// Like the previous overload, but nodeNumList[i] picks which occurrence of nodeArr[i] to
        /// read, e.g. nodeArr ["item"] with nodeNumList [2] reads the third item element.
        /// nodeNumList needs at least as many entries as nodeArr; a shorter or null list throws
        /// inside the try and gives false. This overload does not trim leading blanks before
        /// loading.
        /// </summary>
        public static bool parseXmlValues(string xmlURL, List<string> nodeArr, List<int> nodeNumList, ref Hashtable valueTable)
        {
            if (xmlURL == null || nodeArr == null || nodeArr.Count == 0)
            {
                return false;
            }
            try
            {
                string xmlContent = null;
                HTTPOperations.requestSource(xmlURL, ref xmlContent);
                StringReader xmlStream = new StringReader(xmlContent);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlStream);
                for (int i = 0; i < nodeArr.Count; ++i)
                {
                    XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(nodeArr[i]);
                    // The index must be below the element count, so asking for occurrence 3 of a
                    // tag that appears three times returns false.
                    if (xmlNodeList == null || xmlNodeList.Count <= nodeNumList[i])
                    {
                        return false;
                    }
                    if (valueTable == null)
                    {
                        valueTable = new Hashtable();
                    }
                    valueTable.Add(nodeArr[i], xmlNodeList[nodeNumList[i]].InnerText);
                }
            }
            catch
            {
                return false;
            }
            if (valueTable == null || valueTable.Count == 0 || nodeArr.Count != valueTable.Count)
            {
                return false;
            }
            return true; // Means that every elements had been found in the node array
        }

        // Video Sites Parser
        public static bool parseVideoKey(string videoURL, string startExpr, int keyLength, ref string key)
        {
            if (videoURL == null || startExpr == null)
            {
                return false;
            }
            try
            {
                for (int i = 0; i < videoURL.Length; ++i)
                {
                    // The strict less-than means startExpr only matches when at least one
                    // character follows it.
                    if (i + startExpr.Length < videoURL.Length)
                    {
                        if (videoURL.Substring(i, startExpr.Length).Equals(startExpr))
                        {
                            key = videoURL.Substring(i + startExpr.Length, keyLength);
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Returns the text between the first startExpr and the next finalExpr, or everything after
        /// startExpr when finalExpr is null; key is set to null when the scan runs out of room.
        /// </summary>
        public static bool parseVideoKey(string videoURL, string startExpr, string finalExpr, ref string key)
        {
            if (videoURL == null || startExpr == null)
            {
                return false;
            }
            try
            {
                for (int i = 0; i < videoURL.Length; ++i)
                {
                    if (i + startExpr.Length < videoURL.Length)
                    {
                        if (videoURL.Substring(i, startExpr.Length).Equals(startExpr))
                        {
                            if (finalExpr != null)
                            {
                                // Only the first startExpr is tried; if finalExpr does not follow
                                // it, the call fails instead of trying a later startExpr.
                                for (int j = i + startExpr.Length; j < videoURL.Length; ++j)
                                {
                                    if (j + finalExpr.Length <= videoURL.Length)
                                    {
                                        if (videoURL.Substring(j, finalExpr.Length).Equals(finalExpr))
                                        {
                                            key = videoURL.Substring(i + startExpr.Length, j - i - startExpr.Length);
                                            return true;
                                        }
                                    }
                                    else
                                    {
                                        key = null;
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                key = videoURL.Substring(i + startExpr.Length);
                                return true;
                            }
                        }
                    }
                    else
                    {
                        key = null;
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        // File byte lengs operations
        public static bool getByteSequenceFromFile(string filePath, int startPos, int finalPos, ref byte[] byteSeq)
        {
            if (filePath == null || filePath.Length <= 0)
            {
                return false;
            }
            if (startPos >= finalPos)
            {
                return false;
            }
            try
            {
                byteSeq = null;
                // FileShare.Read lets other readers keep the file open during the read.
                FileStream inStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                long finalFilePos = inStream.Length;
                if (startPos >= finalFilePos || finalPos > finalFilePos)
                {
                    inStream.Close();
                    return false;
                }
                inStream.Seek(startPos, SeekOrigin.Begin);
                byteSeq = new byte[finalPos - startPos];
                inStream.Read(byteSeq, 0, finalPos - startPos);
                inStream.Close();
                if (byteSeq == null || byteSeq.Length <= 0)
                {
                    return false;
                }
            }
            catch
            {
                byteSeq = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Asks the server for the range and reads up to finalPos - startPos bytes from the
        /// response, so a shorter body yields a shorter array. This method has no catch, so request
        /// and network errors reach the caller.
        /// </summary>
        public static bool getByteSequenceFromHttp(string fileUrl, int startPos, int finalPos, ref byte[] byteSeq)
        {
            if (startPos >= finalPos)
            {
                return false;
            }
            byteSeq = null;
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(fileUrl);
            // AddRange writes a Range header of bytes=startPos-finalPos; ReadBytes below then
            // takes finalPos - startPos bytes from the body.
            req.AddRange(startPos, finalPos);
            req.Credentials = CredentialCache.DefaultCredentials;
            // HttpWebRequest.Timeout is given in milliseconds.
            req.Timeout = 99999000;
            HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req);
            Stream httpStream = resp.GetResponseStream();
            BinaryReader binReader = new BinaryReader(httpStream);
            byteSeq = binReader.ReadBytes(finalPos - startPos);
            resp.Close();
            binReader.Close();
            if (byteSeq == null || byteSeq.Length <= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the Content-Length the server reports for fileUrl and closes the response right
        /// after reading it; length is 0 on any failure.
        /// </summary>
        public static bool getFileLengthFromHttp(string fileUrl, ref long length)
        {
            if (fileUrl == null || fileUrl.Length <= 0)
            {
                return false;
            }
            try
            {
                length = 0;
                HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(fileUrl);
                req.Credentials = CredentialCache.DefaultCredentials;
                req.Timeout = 99999000;
                HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req);
                length = resp.ContentLength;
                resp.Close();
                // HttpWebResponse.ContentLength is -1 when the server sends no length, which is
                // treated as failure here.
                if (length <= 0)
                {
                    return false;
                }
            }
            catch
            {
                length = 0;
                return false;
            }
            return true;
        }

        // Duration parser
        public static long TotalSeconds(string durString)
        {
            long totalSecs = 0;
            System.Text.RegularExpressions.Match hrMatch = System.Text.RegularExpressions.Regex.Match(durString, "(\\d+:\\d+:\\d+)");
            if (!hrMatch.Success)
            {
                // "5:32" 
                System.Text.RegularExpressions.Match durMatch = System.Text.RegularExpressions.Regex.Match(durString, "(\\d+:\\d+)");
                if (durMatch.Success)
                {
                    // Prefixing zero hours makes TimeSpan read "5:32" as minutes and seconds; on
                    // its own it would be read as hours and minutes.
                    durString = "00:" + durMatch.Groups[1].ToString();
                }
                else if (!Int64.TryParse(durString, out totalSecs))
                {
                    totalSecs = 0;
                }
            }
            else
            {
                durString = hrMatch.Groups[1].ToString();
            }

            // Zero doubles as not yet known, so a plain "0" also goes through TimeSpan parsing and
            // still ends as 0.
            if (totalSecs == 0)
            {
                System.TimeSpan ts;
                if (System.TimeSpan.TryParse(durString, out ts))
                {
                    // "01:05:23"
                    totalSecs = (long)ts.TotalSeconds;
                }
                else
                {
                    totalSecs = 0;
                }
            }
            return totalSecs;
        }
        /// <summary>
        /// Rewrites dur in place as a count of seconds. "150 sec" is passed through as "150".
        /// Returns false and leaves dur unchanged when the total is zero, e.g. "0 min" or an
        /// unrecognised format.
        /// </summary>
        public static bool parseSec(ref string dur)
        {
            long sec = 0;
            if (dur.Contains("min"))
            {
                for (int i = 0; i < dur.Length; ++i)
                {
                    if (i + " min".Length <= dur.Length)
                    {
                        if (dur.Substring(i, " min".Length).Equals(" min"))
                        {
                            // Convert.ToInt64 throws on non-numeric text and nothing here catches
                            // it, so input such as "about 3 min" reaches the caller as an
                            // exception.
                            sec += Convert.ToInt64(dur.Substring(0, i)) * 60;
                            for (int j = i + " min".Length; j < dur.Length; ++j)
                            {
                                if (j + " sec".Length <= dur.Length)
                                {
                                    if (dur.Substring(j, " sec".Length).Equals(" sec"))
                                    {
                                        // The + 1 skips the space after "min": for "3 min 20 sec",
                                        // " min" is at 1 and " sec" at 8, so Substring(6, 2) =
                                        // "20" adds to 180 for a result of "200".
                                        sec += Convert.ToInt64(dur.Substring(i + " min".Length + 1, j - (i + " min".Length + 1)));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                string[] parts = dur.Split(' ');
                if (parts.Length == 2 && parts[1].Equals("sec")) // Format is '150 sec'
                {
                    dur = parts[0];
                    return true;
                }
            }
            if (sec == 0)
            {
                return false;
            }
            dur = Convert.ToString(sec);
            return true;
        }

        // Download Size Calculator
        // This method returns total bytes. 
        // Mbs are calculated in KB from 1 Kb = 1024 Bytes.
        public static double TotalBytes(string sizeText)
        {
            double totalBytes = 0;
            // The pattern takes the first run of digits with at most one comma group, and
            // Double.Parse reads it under the current culture, where the comma may be a decimal or
            // a group separator.
            System.Text.RegularExpressions.Match totalBytesMatch = System.Text.RegularExpressions.Regex.Match(sizeText, "(\\d+(,\\d+){0,1})");
            if (totalBytesMatch.Success)
            {
                totalBytes = Double.Parse(totalBytesMatch.Groups[1].ToString());
            }
            if (sizeText.Contains("Mb"))
            {
                totalBytes *= 1024 * 1024;
            }
            else if (sizeText.Contains("Kb"))
            {
                totalBytes *= 1024;
            }
            return totalBytes;
        }

        // Char Encoding
        public static string ReEncode(System.Text.Encoding fromEncoding, System.Text.Encoding toEncoding, string text)
        {
            return toEncoding.GetString(System.Text.Encoding.Convert(fromEncoding, toEncoding, fromEncoding.GetBytes(text)));
        }
    }
}
