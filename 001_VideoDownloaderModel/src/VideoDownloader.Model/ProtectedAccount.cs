/*
 * Serializable form of an account that stores the password as DPAPI-protected bytes, built from an
 * Account and turned back into one.
 */
using System;
using System.Security.Cryptography;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Tools;
using AlvaLin;

namespace VideoDownloader.Model {
    [Serializable]
    public class ProtectedAccount {

        public string Login { get; private set; }
        public byte[] Password { get; private set; }
        public SiteID Site { get; private set; }

        public ProtectedAccount( Account account ) {
            Login = account.Login;
            // Encryption happens during construction, so only the protected bytes are serialized.
            Password = account.Password.ProtectByDPAPI();
            Site = account.Site;
        }

        public Account ToAccount() {			
            // Each call decrypts again and returns a new Account.
            return new Account( Login, Password.UnprotectByDPAPI(), Site );
        }
    }
}
