// Stand-in for the maker's statistics web service client (Common.Statistics): a sender that knows the config and
// the script it would post to; nothing is sent.
namespace VideoDownloader.Common.Statistics
{
    public interface IStatisticsSender
    {
    }

    public static class StatisticsSenderCreator
    {
        public static IStatisticsSender Create(string configSectionName, string configFileName, string scriptName)
        {
            return new StatisticsSender(configSectionName, configFileName, scriptName);
        }

        private sealed class StatisticsSender : IStatisticsSender
        {
            public StatisticsSender(string configSectionName, string configFileName, string scriptName)
            {
                ConfigSectionName = configSectionName;
                ConfigFileName = configFileName;
                ScriptName = scriptName;
            }

            public string ConfigSectionName { get; private set; }
            public string ConfigFileName { get; private set; }
            public string ScriptName { get; private set; }
        }
    }
}
