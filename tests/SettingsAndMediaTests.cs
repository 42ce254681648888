/*
 * Checks helpers outside the download flow: output-size estimates, sorting of qualities, link
 * ordering when audio or video info is missing, account storage, thumbnail loading and the iTunes
 * export. Most tests call the helper directly with hand-built QualityInfo and Link objects. The
 * thumbnail and iTunes tests also fetch from the local server. The account test works on the real
 * saved-accounts file and restores its earlier contents afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using FMiTunesLib;
using Tests.Helpers;
using VideoDownloader.Model;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Tasks;
using Xunit;

namespace Tests
{
    public class SettingsAndMediaTests : JobTest
    {
        [Fact]
        public void The_size_estimate_follows_the_bitrates_of_the_quality_and_the_conversion()
        {
            var estimator = new OutputSizeEstimator();
            var quality = new QualityInfo("http://127.0.0.1/v.mp4") { m_size = 1 };
            quality.m_audio.Channels = 2;
            quality.m_audio.SampleRate = 44100;
            quality.m_video.Width = 640;
            quality.m_video.Height = 360;
            var link = new Link(quality, TimeSpan.FromSeconds(60));

            // For MP3 the estimate is expected to be 192000 bits per second over 8192, times 60
            // seconds, times 1.03, which is 23.4375 × 60 × 1.03 = 1448.4375, to three decimals.
            Assert.Equal(192000 / 8192.0 * 60 * 1.03, estimator.VideoSize(new[] { link }, ConversionType.MP3), 3);
            Assert.True(estimator.VideoSize(new[] { link }, ConversionType.AVI) > estimator.VideoSize(new[] { link }, ConversionType.MP3));
            // 128000 over 8192, times 60 seconds, gives 937.5 with no extra factor.
            Assert.Equal(128000 / 8192.0 * 60, estimator.AudioSize(128000, TimeSpan.FromSeconds(60)), 3);
        }

        [Fact]
        public void QualitiesSorter_orders_by_height_then_prefers_MP4()
        {
            var links = new[] { Link(360, FormatType.MP4), Link(720, FormatType.FLV), Link(1080, FormatType.MP4), Link(720, FormatType.MP4) };

            var sorted = QualitiesSorter.SortByResolutionAndFormat(links);

            // Heights 360 MP4, 720 FLV, 1080 MP4 and 720 MP4 are expected to come out as 1080 MP4,
            // 720 MP4, 360 MP4 and then 720 FLV.
            Assert.Equal(new[] { links[2], links[3], links[0], links[1] }, sorted);

            var small = new[] { Link(144, FormatType.MP4), Link(180, FormatType.FLV) };
            // At these small sizes, the 180 FLV link is expected ahead of the 144 MP4 link. With
            // explicit widths of 425 and 339 the expected order stays the same.
            Assert.Equal(new[] { small[1], small[0] }, QualitiesSorter.SortByResolutionAndFormat(small));
            var movie = new[] { Link(144, FormatType.MP4, 339), Link(180, FormatType.FLV, 425) };
            Assert.Equal(new[] { movie[1], movie[0] }, QualitiesSorter.SortByResolutionAndFormat(movie));
        }

        [Fact]
        public void A_link_without_audio_or_video_info_is_sized_and_sorted()
        {
            var video = new QualityInfo("http://127.0.0.1/v.mp4") { m_audio = null };
            video.m_video.Width = 320;
            video.m_video.Height = 240;
            var audioOnly = new Link(new QualityInfo("http://127.0.0.1/a.m4a") { m_video = null }, TimeSpan.FromSeconds(60));
            var videoOnly = new Link(video, TimeSpan.FromSeconds(60));

            // Ordering the links themselves uses their comparison, so the test shows that a null
            // m_audio or m_video does not break it. The audio-only link is expected first.
            Assert.Equal(new[] { audioOnly, videoOnly }, new[] { videoOnly, audioOnly }.OrderBy(link => link).ToArray());
        }

        [Fact]
        public void Accounts_are_saved_and_loaded_back_and_a_foreign_type_is_refused()
        {
            var path = CoreSettings.DefaultSavedAccountsFilename;
            // The real accounts file is backed up so that finally can restore it, or delete it if
            // there was none.
            var kept = File.Exists(path) ? File.ReadAllBytes(path) : null;
            // LoadAccounts is private, so it is reached by reflection. Its exceptions then come
            // back wrapped in TargetInvocationException.
            var load = typeof(CoreSettings).GetMethod("LoadAccounts", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                CoreSettings.Instance.Accounts.Clear();
                CoreSettings.Instance.Accounts.Add(new Account("user", "secret", SiteID.YouTube));
                Assert.True(CoreSettings.Instance.Save());
                // The password is expected not to appear as plain text in the saved file.
                Assert.DoesNotContain("secret", File.ReadAllText(path));

                var loaded = (List<Account>)load.Invoke(null, null);
                Assert.Equal("secret", loaded.Single().Password);
                Assert.Equal(SiteID.YouTube, loaded.Single().Site);

                // A list of Uri is written in the file's place, and loading is expected to reject
                // it with a SerializationException.
                using (var stream = File.Create(path))
                    new BinaryFormatter().Serialize(stream, new List<Uri> { new Uri("http://127.0.0.1/") });
                var refused = Assert.Throws<TargetInvocationException>(() => load.Invoke(null, null));
                Assert.IsType<SerializationException>(refused.InnerException);

                // Holding the file open with FileShare.None makes writing it fail, and Save is
                // expected to report that with false.
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    Assert.False(CoreSettings.Instance.Save());
            }
            finally
            {
                if (kept != null)
                    File.WriteAllBytes(path, kept);
                else
                    File.Delete(path);
            }
        }

        [Fact]
        public void A_served_thumbnail_is_loaded_and_fitted()
        {
            byte[] png;
            using (var image = new Bitmap(400, 200))
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }
            var tools = new ThumbnailTools(new Size(100, 100));

            var loaded = tools.LoadImage(_server.Add("thumb.png", png));
            var fitted = tools.FitImage(loaded);

            Assert.Equal(new Size(400, 200), loaded.Size);
            // Fitting 400x200 into 100x100 scales both sides by 0.25 and keeps the 2:1 aspect,
            // which gives 100x50.
            Assert.Equal(new Size(100, 50), fitted.Size);
            // A path that was never added gets a 404, and LoadImage is expected to return null.
            Assert.Null(tools.LoadImage(_server.Url("missing.png")));
        }

        [Fact]
        public void A_finished_download_is_exported_to_iTunes()
        {
            FvdBrandingFeature.Purchased = true;
            var info = Jobs.VideoInfo(_server.Add("tune.mp4", LocalServer.RandomBytes(20000)), "Tune", FormatType.MP4);
            var quality = info.VideoLink[0];
            var output = Path.Combine(_folder, "tune.mp4");
            var outputType = OutputType.FromActionAndQualityInfo(TaskAction.Download, quality, ConversionType.Unknown);
            var creator = new SelectionResultCreator(new Link(quality, TimeSpan.Zero), output, TaskAction.Download, outputType, TimeSpan.Zero, true, PersistentParameters.NotPersistent);
            info.Visit(creator);
            // The task is built directly rather than through TaskFactory so that
            // NeedToExportToiTunes can be set on its TaskInfo.
            var task = new VideoTask(new TaskInfo { AbstractInfo = info, NeedToExportToiTunes = true }, creator.SelectionResult, false);

            task.Start(null);

            // Uses the default 60-second wait for the output path to show up in the library.
            Assert.True(Jobs.WaitFor(() => iTunesProcessor.Library.Contains(output)));
        }

        private static Link Link(int height, int formatType, int width = 0)
        {
            var quality = new QualityInfo("http://127.0.0.1/" + height + "." + formatType) { m_formatType = formatType, m_size = height * 1000 };
            // Without a width, a 16:9 width is derived with integer division. For example, 720
            // gives 1280 and 144 gives 256.
            quality.m_video.Width = width > 0 ? width : height * 16 / 9;
            quality.m_video.Height = height;
            return new Link(quality, TimeSpan.Zero);
        }
    }
}
