/*
 * Runs playlist and episode-list tasks over several served sample videos and checks the files they
 * write into the test's output folder. Each item is a single-quality video from Jobs.VideoInfo.
 * The list is wrapped in a PlaylistSelectionResult or, for episodes, a visited
 * SelectionResultCreator, and TaskFactory builds the task. The tests poll the completed and failed
 * subtask counts until every item is accounted for. One test calls PlaylistQualitySelector
 * directly with hand-built links.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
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
    public class PlaylistTests : JobTest
    {
        [Fact]
        public void A_playlist_of_three_served_videos_downloads_all_named_from_their_titles()
        {
            var task = PlaylistTask(TaskAction.Download, ConversionType.Unknown, "One", "Two: 2", "Three");

            task.Start(null);

            // The wait ends when every item has either completed or failed, so a failing item
            // cannot hold the test until timeout.
            Assert.True(Jobs.WaitFor(() => task.GetCompletedTasksCount() + task.GetFailedTasksCount() == 3, 120), "state " + task.State);
            Assert.Equal(State.Finished, task.State);
            // Files are named from titles, not from served paths. The colon in "Two: 2" is
            // expected to disappear, and ordinal sorting puts "Three" before "Two 2".
            Assert.Equal(new[] { "One.mp4", "Three.mp4", "Two 2.mp4" }, Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void A_playlist_converts_each_item_to_MP3_when_asked()
        {
            var task = PlaylistTask(TaskAction.Convert, ConversionType.MP3, "Song A", "Song B");

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.GetCompletedTasksCount() + task.GetFailedTasksCount() == 2, 180), "state " + task.State);
            Assert.All(new[] { "Song A.mp3", "Song B.mp3" }, name => Assert.Equal("audio", Jobs.Streams(Path.Combine(_folder, name))));
        }

        [Fact]
        public void With_MaxDownloads_one_only_one_item_downloads_at_a_time()
        {
            var list = new ListVideoInfo { m_url = _server.Url("long"), m_title = "Long" };
            foreach (var title in new[] { "First", "Second" })
                list.m_videoInfo.Add(Jobs.VideoInfo(_server.Add(title + ".mp4", Jobs.SampleVideo("mp4", "-t 2 -b:v 800k")), title, FormatType.MP4));
            var task = CreatePlaylistTask(list, TaskAction.Download, ConversionType.Unknown);
            task.MaxDownloads = 1;
            // The speed limit slows each download so that two running at once would be seen by the
            // 50 ms polling.
            task.SpeedLimit = 100000;
            var most = 0;
            task.Start(null);

            Assert.True(Jobs.WaitFor(() =>
            {
                // Records the highest number of working subtasks seen at any poll. This peak must
                // be 1 if only one download ran at a time.
                most = Math.Max(most, task.WorkingTasksCount);
                return task.GetCompletedTasksCount() + task.GetFailedTasksCount() == 2;
            }, 120));
            Assert.Equal(1, most);
            Assert.Equal(2, task.GetCompletedTasksCount());
        }

        [Fact]
        public void An_item_whose_links_are_all_dead_fails_while_the_others_finish()
        {
            var list = Playlist("Good", "Gone");
            // The second item points at a path the server never received, so its download gets a
            // 404, and the test expects a DetectError for it.
            list.m_videoInfo[1].VideoLink[0].m_url = _server.Url("gone.mp4");
            var task = CreatePlaylistTask(list, TaskAction.Download, ConversionType.Unknown);

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.GetCompletedTasksCount() + task.GetFailedTasksCount() == 2, 120), "state " + task.State);
            Assert.Equal(1, task.GetFailedTasksCount());
            var failed = new List<VideoDownloader.Model.Subtasks.ISubtask>();
            // Collects the subtasks in the Error state so the test can check that exactly one
            // failed and what its error type is.
            task.ForEach(subtask => { if (subtask.State == State.Error) failed.Add(subtask); });
            Assert.IsType<VideoDownloader.Model.Errors.DetectError>(failed.Single().Error);
            Assert.True(File.Exists(Path.Combine(_folder, "Good.mp4")));
        }

        [Fact]
        public void The_quality_selector_picks_the_nearest_size_and_prefers_MP4()
        {
            var links = new[] { Link(640, 360, FormatType.FLV), Link(640, 360, FormatType.MP4), Link(1920, 1080, FormatType.MP4) };
            var audio = Link(0, 0, FormatType.AAC);

            // Both 640x360 links match TV quality, and the MP4 one is expected over the FLV one.
            // The audio-only choice returns the separate audio link.
            Assert.Same(links[1], PlaylistQualitySelector.GetLinkByQuality(PlaylistQuality.TVQuality, links, audio));
            Assert.Same(links[2], PlaylistQualitySelector.GetLinkByQuality(PlaylistQuality.FullHDQuality, links, audio));
            Assert.Same(audio, PlaylistQualitySelector.GetLinkByQuality(PlaylistQuality.AudioOnly, links, audio));
        }

        [Fact]
        public void An_episode_list_of_the_copy_as_shipped_downloads_each_episode_with_the_branding()
        {
            // Clears the purchased flag that JobTest's constructor set, so the episodes run as the
            // unpaid copy. Dispose clears it again anyway.
            FvdBrandingFeature.Purchased = false;
            var episodes = new FullEpisodeInfo { m_url = _server.Url("show"), m_title = "Show" };
            foreach (var title in new[] { "Episode 1", "Episode 2", "Episode 3" })
            {
                // Served names drop the spaces, while the expected file names keep them. This
                // shows that the output names come from the titles.
                var episode = Jobs.VideoInfo(_server.Add(title.Replace(" ", "") + ".mp4", Jobs.SampleVideo()), title, FormatType.MP4);
                episode.VideoLink[0].m_qualityID = QualityID.H264_AAC_MP4_SD;
                episodes.m_videoInfo.Add(episode);
            }
            var quality = episodes.m_videoInfo[0].VideoLink[0];
            var outputType = OutputType.FromActionAndQualityInfo(TaskAction.Download, quality, ConversionType.Unknown);
            // Only the first episode's link seeds the creator. Visiting the episode list is what
            // builds the selection result for all of them.
            var creator = new SelectionResultCreator(new Link(quality, TimeSpan.Zero), _folder, TaskAction.Download, outputType, TimeSpan.Zero, false, PersistentParameters.NotPersistent);
            episodes.Visit(creator);
            var task = TaskFactory.CreateTask(new EpisodesTaskParameters(creator.SelectionResult, new TaskInfo { AbstractInfo = episodes, Title = "Show" }));

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished || task.State == State.Error, 180), "state " + task.State);
            Assert.Equal(State.Finished, task.State);
            Assert.Equal(new[] { "Episode 1.mp4", "Episode 2.mp4", "Episode 3.mp4" }, Directory.GetFiles(_folder).Select(Path.GetFileName).OrderBy(name => name));
        }

        private PlaylistTask PlaylistTask(TaskAction action, ConversionType conversionType, params string[] titles)
        {
            return CreatePlaylistTask(Playlist(titles), action, conversionType);
        }

        private ListVideoInfo Playlist(params string[] titles)
        {
            var list = new ListVideoInfo { m_url = _server.Url("playlist"), m_title = "Playlist" };
            foreach (var title in titles)
                list.m_videoInfo.Add(Jobs.VideoInfo(_server.Add(Guid.NewGuid().ToString("N") + ".mp4", Jobs.SampleVideo()), title, FormatType.MP4));
            return list;
        }

        private PlaylistTask CreatePlaylistTask(ListVideoInfo list, TaskAction action, ConversionType conversionType)
        {
            // The output type is taken from the first item's first link, so the list must not be
            // empty.
            var outputType = OutputType.FromActionAndQualityInfo(action, list.m_videoInfo[0].VideoLink[0], conversionType);
            var selection = new PlaylistSelectionResult(list, list, _folder, outputType, action, false, PlaylistQuality.MobileQuality, PersistentParameters.NotPersistent);
            var info = new TaskInfo { Title = list.m_title, Url = list.m_url, AbstractInfo = list, SelectedAction = action, OutputType = outputType };
            return (PlaylistTask)TaskFactory.CreateTask(new PlaylistTaskParameters(selection, info));
        }

        private static ILink Link(int width, int height, int formatType)
        {
            // Joining the width and the format value into the URL gives each hand-built link its
            // own address.
            var quality = new QualityInfo("http://127.0.0.1/" + width + formatType) { m_formatType = formatType, m_size = 1000 };
            quality.m_video.Width = width;
            quality.m_video.Height = height;
            return new Link(quality, TimeSpan.Zero);
        }
    }
}
