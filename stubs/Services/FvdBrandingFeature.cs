// Stand-in for the maker's purchase ("advantage") check of the branding feature. It answers that the copy is
// unpaid, so the branding applies; only a test's own call may say that the copy is paid.
using System.Runtime.CompilerServices;
using VideoDownloader.Common.Features;

[assembly: InternalsVisibleTo("Tests")]

namespace AlvaLin.BusinessLogic.Advantage
{
    public class FvdBrandingFeature : IBusinessFeature
    {
        /// <summary>Set by tests only</summary>
        internal static bool Purchased { get; set; }

        public bool IsApplicable()
        {
            return !Purchased;
        }
    }
}
