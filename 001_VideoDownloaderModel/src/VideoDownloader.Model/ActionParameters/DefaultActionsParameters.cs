/*
 * Base for the action parameter classes; only subclasses can set ResultFilename.
 */
using VideoDownloader.Model.Interfaces;

namespace VideoDownloader.Model.ActionParameters
{
    public class DefaultActionParameters : IActionParameters
    {
        public  string ResultFilename { get; protected set; }
    }
}
