/*
 * Holds a cookie's name, value, path and domain in public fields so it can be serialized, and
 * turns such records back into System.Net cookies. Convert builds one Cookie per entry, in list
 * order, through CreateCookie.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace AlvaLin
{
    [Serializable]
    public class SerializeableCookie
    {
        public string Domain;
        public string Name;
        public string Value;
        public string Path;

        public static Cookie CreateCookie(SerializeableCookie c)
        {
            return new Cookie(c.Name, c.Value, c.Path, c.Domain);
        }

        public static CookieCollection Convert(List<SerializeableCookie> cookieList)
        {
            CookieCollection cookies = new CookieCollection();
            foreach (SerializeableCookie c in cookieList)
            {
                cookies.Add(CreateCookie(c));
            }
            return cookies;
        }

    }
}
