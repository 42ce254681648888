/*
 * Holds one proxy's settings: address, port, login, password and whether authorization is
 * required. Every setter is private, so the values are fixed once a constructor has run. A port
 * outside 0–65535 is dropped by the Port setter and leaves _port at its default of 0; for example,
 * new Proxy("h", 70000, "", "", false).Port reads 0.
 */
namespace VideoDownloader.Model
{
    /// <summary>
    /// Proxy configuration
    /// </summary>
    public class Proxy
    {
        private const int MaxPortNumber = 65535;
        private const string localhost = "127.0.0.1";

        private int _port;
        public static Proxy Localhost
        {
            get
            {
                return new Proxy(localhost, 80);
            }
        }

        public string Address { get; private set; }

        public int Port
        {
            get
            {
                return _port;
            }

            private set
            {
                if (_port == value)
                {
                    return;
                }

                if (value < 0
                    || value > MaxPortNumber)
                {
                    return;
                }

                _port = value;
            }
        }

        public string Login { get; private set; }

        public string Password { get; private set; }

        public bool AuthorizationRequired { get; private set; }

        /// <summary>
        /// Sets Login and Password to empty strings, so the Localhost instance never holds null
        /// credentials.
        /// </summary>
        private Proxy (string address, int port)
        {
            this.Address = address;
            this.Port = port;
            Login = string.Empty;
            Password = string.Empty;
        }

        /// <summary>
        /// Chains to the private constructor first, then replaces the empty login and password with
        /// the caller's values, which may be null.
        /// </summary>
        public Proxy (string address, int port, string login, string password, bool authorizationRequired)
            : this (address, port)
        {
            this.Login = login;
            this.Password = password;
            this.AuthorizationRequired = authorizationRequired;
        }
    }
}
