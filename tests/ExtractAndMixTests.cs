/*
 * Runs the audio-extraction and video-plus-audio mixing paths of the download tasks end to end
 * against ffmpeg, with media served by a local HTTP server and written to a fresh temp folder per
 * test. Most tests build a task through the Jobs helpers, start it, poll its State until it
 * settles, and then check the result file's stream types with ffprobe. One test drives the extract
 * and mix actions directly to check that a Stop survives ffmpeg ending. Another test runs an
 * extraction inside a separate application domain whose working directory holds no ffmpeg.
 */
using System;
using System.IO;
using System.Threading;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using Tests.Helpers;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Tasks;
using Xunit;

namespace Tests
{
    public class ExtractAndMixTests : JobTest
    {
        [Fact]
        public void Extraction_of_a_served_video_gives_its_audio_track_alone()
        {
            // The served MP4 carries both the video and the tone, so an output of "audio" alone
            // shows that the video stream was dropped.
            var info = Jobs.VideoInfo(_server.Add("song.mp4", Jobs.SampleVideo()), "Song", FormatType.MP4);
            var output = Path.Combine(_folder, "song.m4a");
            var task = Jobs.CreateTask(info, output, TaskAction.Extract);

            task.Start(null);

            // Waiting for Error as well as Finished lets a failure end the wait early, and the
            // message then reports the state that was reached.
            Assert.True(Jobs.WaitFor(() => task.State == State.Finished || task.State == State.Error, 120), "state " + task.State);
            Assert.Equal(State.Finished, task.State);
            Assert.Equal("audio", Jobs.Streams(output));
        }

        [Fact]
        public void An_extraction_restored_at_its_extract_step_reports_its_end()
        {
            var temp = Path.Combine(_folder, "restored.mp4");
            File.WriteAllBytes(temp, Jobs.SampleVideo());
            // The URL is only built and never added to the server, so fetching it would return
            // 404. Finishing therefore depends on the task resuming from the temp file already on
            // disk.
            var info = Jobs.VideoInfo(_server.Url("restored.mp4"), "Restored", FormatType.MP4);
            var output = Path.Combine(_folder, "restored.m4a");
            // The persistent parameters mark the task as saved at its Extract step, with the temp
            // file as that step's input.
            var task = Jobs.CreateTask(info, output, TaskAction.Extract, parameters: new PersistentParameters(TaskAction.Extract, new[] { temp }));

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished, 60), "state " + task.State);
            Assert.Equal("audio", Jobs.Streams(output));
        }

        [Fact]
        public void A_stop_during_extraction_or_mixing_is_not_overridden_when_ffmpeg_ends()
        {
            var input = Path.Combine(_folder, "stopped.mp4");
            File.WriteAllBytes(input, Jobs.SampleVideo());
            // Starting and then stopping at once makes the Stop land while ffmpeg is still
            // running, so the later end of the process must not overwrite the Stopped state.
            var extract = new OfflineExtractAction(input, Path.Combine(_folder, "stopped.m4a"), CodecID.AACLC, new VideoDownloader.Model.ErrorHandlers.OfflineExtractErrorHandler());
            extract.Start(null);
            extract.Stop();

            var video = Path.Combine(_folder, "video.mp4");
            var audio = Path.Combine(_folder, "audio.m4a");
            // "-an" produces a video-only file and "-vn" an audio-only file, which are the two
            // inputs the mix needs.
            File.WriteAllBytes(video, Jobs.SampleVideo("mp4", "-an"));
            File.WriteAllBytes(audio, Jobs.SampleVideo("m4a", "-vn"));
            var mix = new VideoAudioMixAction(video, audio, Path.Combine(_folder, "mix.mp4"), new FfmpegHelper());
            mix.Start(null);
            mix.Stop();

            // The wait ends when the extraction output exists and the mix's video input is gone.
            // These file changes are how the test sees that both ffmpeg runs have ended.
            Assert.True(Jobs.WaitFor(() => File.Exists(Path.Combine(_folder, "stopped.m4a")) && !File.Exists(video)));
            // The extra second gives the end-of-process handling time to run before the states are
            // read.
            Thread.Sleep(1000);
            Assert.Equal(State.Stopped, extract.State);
            Assert.True(File.Exists(input));
            Assert.Equal(State.Stopped, mix.State);
        }

        [Fact]
        public void Without_ffmpeg_the_extraction_ends_with_FFmpegNotFound()
        {
            var url = _server.Add("noffmpeg.mp4", Jobs.SampleVideo());
            var previous = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(LocalServer.TempFolder());
            // A new domain starts with its own static state and loads ffmpeg lookups afresh. The
            // working directory is changed before the domain is created so that the temp folder is
            // where it looks.
            var domain = AppDomain.CreateDomain("without ffmpeg", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // ExtractRunner derives from MarshalByRefObject, so the call runs inside the other
                // domain and only the uint result crosses back.
                var runner = (ExtractRunner)domain.CreateInstanceAndUnwrap(typeof(ExtractRunner).Assembly.FullName, typeof(ExtractRunner).FullName);
                Assert.Equal((uint)ErrorStates.FFmpegNotFound, runner.Extract(url, Path.Combine(_folder, "noffmpeg.m4a")));
            }
            finally
            {
                // The working directory and the domain are both process-wide or shared, so they
                // are restored in finally even when the assertion fails.
                Directory.SetCurrentDirectory(previous);
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void A_video_only_link_and_its_audio_link_give_one_file_with_both()
        {
            var task = MixTask(Jobs.SampleVideo("m4a", "-vn"), "mixed");

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished || task.State == State.Error, 120), "state " + task.State);
            Assert.Equal(State.Finished, task.State);
            Assert.Equal("video,audio", Jobs.Streams(Path.Combine(_folder, "mixed.mp4")));
        }

        [Fact]
        public void A_failing_mix_reports_a_conversion_error()
        {
            // 5000 random bytes stand in for the audio link, so the mix step gets input it cannot
            // decode.
            var task = MixTask(LocalServer.RandomBytes(5000), "broken");

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Error, 120), "state " + task.State);
            Assert.IsType<ConversionError>(task.Error);
        }

        private ITask MixTask(byte[] audio, string name)
        {
            // The track info holds a video link without audio and a separate audio link. The
            // Download action therefore has to fetch both and mix them into name.mp4.
            var info = new YoutubeTrackInfo { m_url = _server.Url(name), m_title = name };
            info.AddVideoLinkInfo(new YouTubeQualityInfo(_server.Add(name + "-video.mp4", Jobs.SampleVideo("mp4", "-an"))) { m_formatType = FormatType.MP4 });
            info.AudioLinks.Add(new QualityInfo(_server.Add(name + "-audio.m4a", audio)) { m_formatType = FormatType.MP4 });
            return Jobs.CreateTask(info, Path.Combine(_folder, name + ".mp4"), TaskAction.Download);
        }
    }

    /// <summary>
    /// Runs an extraction in an application domain of its own, whose working directory has no ffmpeg
    /// </summary>
    public class ExtractRunner : MarshalByRefObject
    {
        public uint Extract(string url, string output)
        {
            // Statics are per application domain, so the flag that JobTest's constructor set in
            // the test's domain does not carry into this one and has to be set again.
            FvdBrandingFeature.Purchased = true;
            var task = Jobs.CreateTask(Jobs.VideoInfo(url, "No ffmpeg", FormatType.MP4), output, TaskAction.Extract);
            task.Start(null);
            Jobs.WaitFor(() => task.State == State.Error || task.State == State.Finished, 60);
            var error = task.Error as OfflineExtractActionError;
            // When the task ends without an OfflineExtractActionError, including when it finishes
            // or the wait times out, 0 is returned.
            return error == null ? 0 : error.Error;
        }
    }
}
