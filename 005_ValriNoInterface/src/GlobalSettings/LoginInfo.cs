namespace GlobalSettings
{
    /// <summary>
    /// Login and password of a site account
    /// </summary>
    public class LoginInfo
    {
        public LoginInfo(string login, string password)
        {
            Login = login;
            Password = password;
        }

        public string Login { get; private set; }

        public string Password { get; private set; }
    }
}
