/*
 * Covers Detector's http, ffmpeg and auto modes on served links, and the resuming of downloads
 * from bytes already on disk. It also covers RestoreAction and the playlist subtask factory, which
 * restore a persistent download by running a Restore action and then a Download action. The
 * helpers build either such a restoring subtask or a bare RestoreAction on a small served file. A
 * bare RestoreAction can take an injected IDetector, and FailingDetector is the one the tests
 * pass.
 */
using System;
using System.IO;
using System.Linq;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using MyDownloader.Core;
using Tests.Helpers;
using VideoDownloader.Model;
using VideoDownloader.Model.ActionParameters;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskParameter;
using Xunit;

namespace Tests
{
    public class DetectAndRestoreTests : JobTest
    {
        [Fact]
        public void Http_mode_keeps_live_links_with_their_size_and_drops_dead_ones()
        {
            // The first link is served with 1234 bytes. The test expects the unserved dead.flv
            // link and the https copy of the live link to be dropped, leaving one link with the
            // served length in m_size.
            var info = Jobs.VideoInfo(_server.Add("alive.flv", LocalServer.RandomBytes(1234)), "Links", FormatType.FLV);
            info.AddVideoLinkInfo(new QualityInfo(_server.Url("dead.flv")));
            info.AddVideoLinkInfo(new QualityInfo(_server.Url("alive.flv").Replace("http:", "https:")));
            var detector = new Detector();

            detector.Open(info, DetectMode.http);

            Assert.True(Jobs.WaitFor(() => detector.isCompleted, 30));
            Assert.Equal(1234, info.VideoLink.Single().m_size);
        }

        [Fact]
        public void Ffmpeg_mode_reads_the_duration_of_a_served_video()
        {
            // With the sample video, ffmpeg mode must set m_duration to 2 and read a width of 320.
            var info = Jobs.VideoInfo(_server.Add("duration.mp4", Jobs.SampleVideo()), "Duration", FormatType.MP4);
            var detector = new Detector();

            detector.Open(info, DetectMode.ffmpeg);

            Assert.True(Jobs.WaitFor(() => detector.isCompleted, 30));
            Assert.Equal(2, info.m_duration);
            Assert.Equal(320, info.VideoLink[0].m_video.Width);
        }

        [Fact]
        public void Auto_mode_for_YouTube_fills_the_mapped_codec_values()
        {
            // The served bytes are random, not a video, so the width and codecs asserted below
            // come from the YouTube quality ID rather than from probing the file.
            var info = Jobs.VideoInfo(_server.Add("yt.mp4", LocalServer.RandomBytes(100)), "YouTube", FormatType.MP4);
            info.m_siteID = SiteID.YouTube;
            info.VideoLink[0].m_qualityID = QualityID.YouTube_720_192K_AACLC6;
            var detector = new Detector();

            detector.Open(info, DetectMode.auto);

            Assert.True(Jobs.WaitFor(() => detector.isCompleted, 30));
            Assert.Equal(1280, info.VideoLink[0].m_video.Width);
            Assert.Equal(CodecID.H264, info.VideoLink[0].m_video.CodecID);
            Assert.Equal(CodecID.AACLC, info.VideoLink[0].m_audio.CodecID);
        }

        [Fact]
        public void A_half_downloaded_video_resumes_from_the_bytes_on_disk()
        {
            var bytes = LocalServer.RandomBytes(300000);
            var info = Jobs.VideoInfo(_server.Add("resume.mp4", bytes), "Resume", FormatType.MP4);
            var output = Path.Combine(_folder, "resume.mp4");
            // The first 100000 of 300000 bytes are already on disk, and PersistentParameters names
            // that file, so the task must resume instead of starting over.
            File.WriteAllBytes(output, bytes.Take(100000).ToArray());
            var task = Jobs.CreateTask(info, output, TaskAction.Download, parameters: new PersistentParameters(TaskAction.Download, new[] { output }));

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished));
            Assert.Equal(bytes, File.ReadAllBytes(output));
            // 300000 - 100000 = 200000: the server must send only the missing part.
            Assert.Equal(200000, _server.BytesSent);
            var audio = Path.Combine(_folder, "resume.m4a");
            // A DownloadAudio task with persistent parameters must also be built as a VideoTask.
            // It is only created and never started.
            Assert.IsType<VideoDownloader.Model.Tasks.VideoTask>(Jobs.CreateTask(info, audio, TaskAction.DownloadAudio, parameters: new PersistentParameters(TaskAction.DownloadAudio, new[] { audio })));
        }

        [Fact]
        public void A_download_cut_by_the_server_restores_through_RestoreAction_and_continues()
        {
            var bytes = LocalServer.RandomBytes(300000);
            var info = Jobs.VideoInfo(_server.Add("cut.mp4", bytes), "Cut", FormatType.MP4);
            var output = Path.Combine(_folder, "cut.mp4");
            // The server stops after 120000 bytes, so the first task ends in Error with exactly
            // that many bytes on disk.
            _server.CutAfter = 120000;
            var first = Jobs.CreateTask(info, output, TaskAction.Download);
            first.Start(null);
            Assert.True(Jobs.WaitFor(() => first.State == State.Error));
            Assert.Equal(120000, new FileInfo(output).Length);

            // The subtask begins in the Restore action. The handler starts it once the queue
            // raises QueueItemReadyToStart, and the wait lasts until it has moved on to Download
            // and finished.
            var subtask = RestoringSubtask(info, output);
            Assert.Equal(TaskAction.Restore, subtask.CurrentAction);
            subtask.QueueItemReadyToStart += (sender, e) => subtask.Start(null);

            Assert.True(Jobs.WaitFor(() => subtask.CurrentAction == TaskAction.Download && subtask.State == State.Finished, 20), subtask.CurrentAction + " " + subtask.State + " " + subtask.Error);
            Assert.Equal(bytes, File.ReadAllBytes(output));
        }

        [Fact]
        public void A_restored_download_set_waiting_before_its_start_continues_when_the_queue_says()
        {
            var bytes = LocalServer.RandomBytes(300000);
            var info = Jobs.VideoInfo(_server.Add("queued.mp4", bytes), "Queued", FormatType.MP4);
            var output = Path.Combine(_folder, "queued.mp4");
            File.WriteAllBytes(output, bytes.Take(100000).ToArray());
            var subtask = RestoringSubtask(info, output);
            // Here the ready handler calls Wait and then Continue(1) instead of Start. The
            // download must still finish with the full bytes.
            subtask.QueueItemReadyToStart += (sender, e) => { subtask.Wait(); subtask.Continue(1); };

            Assert.True(Jobs.WaitFor(() => subtask.CurrentAction == TaskAction.Download && subtask.State == State.Finished, 20), subtask.CurrentAction + " " + subtask.State);
            Assert.Equal(bytes, File.ReadAllBytes(output));
        }

        [Fact]
        public void RestoreAction_recovers_a_failed_detection_and_keeps_a_wait_a_stop_and_a_refusal()
        {
            // Four RestoreActions run side by side. One is set waiting before its start and then
            // continued. One uses a detector that fails. One is stopped right after its start. One
            // has its output path already taken in DownloadManager.
            var waited = Restore("waited");
            waited.Wait();
            waited.Continue(1);

            // Even though detection fails, this restore must still end Finished.
            var failed = Restore("failed", new FailingDetector());
            failed.Start(null);

            var stopped = Restore("stopped");
            var stoppedDone = false;
            stopped.QueueItemCompleted += (sender, e) => stoppedDone = true;
            stopped.Start(null);
            // Stop comes straight after Start. The action must still raise QueueItemCompleted and
            // end Stopped.
            stopped.Stop();

            // This entry in the DownloadManager singleton targets refused.mp4, the same output
            // path as the restore below. The test expects that restore to end in Error.
            DownloadManager.Instance.Add(new ResourceLocation { URL = _server.Url("other.mp4") }, Path.Combine(_folder, "refused.mp4"), false, 1);
            var refused = Restore("refused");
            var refusedDone = false;
            refused.QueueItemCompleted += (sender, e) => refusedDone = true;
            refused.Start(null);

            Assert.True(Jobs.WaitFor(() => waited.State == State.Finished, 20), "waited " + waited.State);
            Assert.True(Jobs.WaitFor(() => failed.State == State.Finished, 20), "failed " + failed.State);
            Assert.True(Jobs.WaitFor(() => stoppedDone && refusedDone, 20));
            Assert.Equal(State.Stopped, stopped.State);
            Assert.Equal(State.Error, refused.State);
        }

        /// <summary>A playlist item of a persistent download, as the program restores it: Restore, then Download</summary>
        private static ISubtask RestoringSubtask(SingleVideoInfo info, string output)
        {
            // The persistent parameters list the output file. The selection uses the first link,
            // no time offsets and ConversionType.Unknown.
            var parameters = new PersistentParameters(TaskAction.Download, new[] { output });
            var selection = new VideoSelectionResult(info, new VideoDownloader.Model.Parsing.Link(info.VideoLink[0], TimeSpan.Zero), output, TaskAction.Download,
                OutputType.FromActionAndQualityInfo(TaskAction.Download, info.VideoLink[0], VideoDownloader.Model.Conversion.ConversionType.Unknown), TimeSpan.Zero, parameters, false);
            return SubtaskFactory.CreatePlaylistSubtask(new TaskInfo { AbstractInfo = info }, selection, output, info, PlaylistQuality.FullHDQuality, info.VideoLink[0], parameters);
        }

        private RestoreAction Restore(string name, IDetector detector = null)
        {
            // Each restore gets its own 1000-byte served file and output named after the case.
            var info = Jobs.VideoInfo(_server.Add(name + ".mp4", LocalServer.RandomBytes(1000)), name, FormatType.MP4);
            var parameters = new RestoreActionParameters(info, info.VideoLink[0], Path.Combine(_folder, name + ".mp4"), info);
            // The second constructor takes the injected detector.
            return detector == null ? new RestoreAction(parameters) : new RestoreAction(parameters, detector);
        }

        /// <summary>
        /// Reports completion at once with error code 1, and Open returns false.
        /// </summary>
        private class FailingDetector : IDetector
        {
            public bool Open(SingleVideoInfo info, DetectMode level) { return false; }
            public bool isCompleted { get { return true; } }
            public uint Error { get { return 1; } }
        }

        [Fact]
        public void A_finished_persistent_item_reports_finished_at_once()
        {
            // The URL is never served, which does not matter because no download takes place.
            var info = Jobs.VideoInfo(_server.Url("done.mp4"), "Done", FormatType.MP4);
            // An empty file list together with true as the third argument must make the factory
            // return a FinishedSubtask that is already Finished.
            var parameters = new PersistentParameters(TaskAction.Download, new string[0], true);
            var selection = new VideoSelectionResult(info, new VideoDownloader.Model.Parsing.Link(info.VideoLink[0], TimeSpan.Zero), _folder, TaskAction.Download,
                OutputType.FromActionAndQualityInfo(TaskAction.Download, info.VideoLink[0], VideoDownloader.Model.Conversion.ConversionType.Unknown), TimeSpan.Zero, parameters, false);

            var subtask = SubtaskFactory.CreatePlaylistSubtask(new TaskInfo(), selection, _folder, info, PlaylistQuality.FullHDQuality, info.VideoLink[0], parameters);

            Assert.IsType<FinishedSubtask>(subtask);
            Assert.Equal(State.Finished, subtask.State);
        }
    }
}
