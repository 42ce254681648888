/*
 * Decides whether a video transform queue gets a corner text watermark. Callers pick
 * WatermarkService.Disabled, which never adds anything, or configure WatermarkService.Enabled and
 * call Please to get a service that checks licenses. Process is the single entry point: the
 * enabled variant adds a watermark only when no license manager reports a valid license and an
 * extra condition also holds. Both static properties return a new object on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VideoDownloader.Common.Tools.License;
using SelriRen;

namespace VideoDownloader.Model.Services
{
    public abstract class WatermarkService
    {
        public static WatermarkService Disabled => new DisabledWatermarkService();

        public static EnabledWatermarkServiceBuilder Enabled => new EnabledWatermarkServiceBuilder();

        public class EnabledWatermarkServiceBuilder
        {
            /// <summary>
            /// Please hands this same list object to the service, so managers added to this builder
            /// afterwards are seen by that service too.
            /// </summary>
            private readonly List<ILicenseManager> _licenseManagers = new List<ILicenseManager>();
            /// <summary>
            /// Defaults to always true, so without a custom condition the license check alone
            /// decides.
            /// </summary>
            private Func<bool> _extraEmergenceCondition = () => true;
            private IWatermarkFactory _watermarkFactory;

            public EnabledWatermarkServiceBuilder WithLicenseManager(ILicenseManager licenseChecker)
            {
                _licenseManagers.Add(licenseChecker);
                return this;
            }

            public EnabledWatermarkServiceBuilder WithExtraEmergenceCondition(Func<bool> extraEmergenceCondition)
            {
                _extraEmergenceCondition = extraEmergenceCondition;
                return this;
            }

            public EnabledWatermarkServiceBuilder WithWatermarkFactory(IWatermarkFactory watermarkFactory)
            {
                _watermarkFactory = watermarkFactory;
                return this;
            }

            /// <summary>
            /// If no factory was supplied, a DefaultWatermarkFactory is used.
            /// </summary>
            public WatermarkService Please()
            {
                IWatermarkFactory watermarkFactory = _watermarkFactory ?? new DefaultWatermarkFactory();
                return new EnabledWatermarkService(_licenseManagers, _extraEmergenceCondition, watermarkFactory);
            }
        }

        private class EnabledWatermarkService : WatermarkService
        {
            private readonly List<ILicenseManager> _licenseMangers;
            private readonly Func<bool> _extraEmergenceCondition;
            private readonly IWatermarkFactory _watermarkFactory;

            public EnabledWatermarkService(List<ILicenseManager> licenseMangers, Func<bool> extraEmergenceCondition, IWatermarkFactory watermarkFactory)
            {
                _licenseMangers = licenseMangers;
                _extraEmergenceCondition = extraEmergenceCondition;
                _watermarkFactory = watermarkFactory;
            }

            public override void Process(ITransformQueue transformQueue)
            {
                // All stops at the first manager reporting a valid license, so later managers are
                // not called, and the extra condition runs only if every manager reported invalid.
                // With no managers All is true, so the watermark depends only on the extra
                // condition.
                if (_licenseMangers.All(checker => !checker.EnsureLicenseIsValid()) &&
                    _extraEmergenceCondition())
                {
                    // The watermark text is fixed here, not configurable through the builder.
                    TransformBase watermark = _watermarkFactory.CreateCornerWatermark("made by dravoto.com");
                    transformQueue.Add(watermark);
                }
            }
        }

        private class DisabledWatermarkService : WatermarkService
        {
            public override void Process(ITransformQueue transformQueue)
            {
                //need no watermark
            }
        }

        /// <summary>
        /// Implementations may append transforms to the queue or leave it unchanged.
        /// </summary>
        public abstract void Process(ITransformQueue transformQueue);
    }

    public interface IWatermarkFactory
    {
        TransformBase CreateCornerWatermark(string text);
    }
}
