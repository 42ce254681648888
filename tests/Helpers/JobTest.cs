using System;
using AlvaLin.BusinessLogic.Advantage;
using Xunit;

namespace Tests.Helpers
{
    /// <summary>
    /// A job test: a local site, an output folder, and a paid copy unless the test says otherwise
    /// </summary>
    [Collection("Jobs")]
    public abstract class JobTest : IDisposable
    {
        protected readonly LocalServer _server = new LocalServer();
        protected readonly string _folder = LocalServer.TempFolder();

        protected JobTest()
        {
            // Purchased is one static flag for every test; the Jobs collection runs these tests
            // one at a time so no job sees another test's value.
            FvdBrandingFeature.Purchased = true;
        }

        public void Dispose()
        {
            FvdBrandingFeature.Purchased = false;
            _server.Dispose();
        }
    }
}
