/*
 * Bundles an automatic action, a quality choice and a destination folder into one value; the
 * constructor chains to this() so the struct's auto-properties can be assigned before use.
 */
namespace VideoDownloader.Model.Automation
{
    public struct AutomationParameters
    {
        public AutoAction Action { get; private set; }
        public AutoQuality Quality { get; private set; }
        public string SelectedFolder { get; private set; }

        public AutomationParameters(AutoAction action, AutoQuality quality, string selectedFolder)
            : this()
        {
            Action = action;
            Quality = quality;
            SelectedFolder = selectedFolder;
        }
    }
}
