/*
 * Downloads random bytes from the local server through tasks built by Jobs.CreateTask, and
 * compares the output files byte for byte. The tests cover the Completed event with the
 * TaskManager singleton, pause and resume, a link that is not served, the speed limit, and
 * TaskCollection's bulk pause, resume, progress and completion checks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using Tests.Helpers;
using VideoDownloader.Model;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.TaskManagers;
using Xunit;

namespace Tests
{
    public class DownloadTests : JobTest
    {
        [Fact]
        public void A_served_file_downloads_through_the_task_manager_to_the_same_bytes()
        {
            var bytes = LocalServer.RandomBytes(300000);
            var info = Jobs.VideoInfo(_server.Add("video.mp4", bytes), "Video", FormatType.MP4);
            var output = Path.Combine(_folder, "video.mp4");
            var task = Jobs.CreateTask(info, output, TaskAction.Download);
            var completed = 0;
            // Completed must fire exactly once, not only at least once.
            task.Completed += (sender, e) => completed++;
            // The task is added to the singleton TaskManager and removed at the end, so later
            // tests do not find it there.
            TaskManager.Instance.Add(task);

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished && completed > 0));
            Assert.Equal(bytes, File.ReadAllBytes(output));
            Assert.Equal(1, completed);
            TaskManager.Instance.Remove(task);
        }

        [Fact]
        public void Pause_then_resume_ends_with_the_same_bytes()
        {
            var bytes = LocalServer.RandomBytes(400000);
            var info = Jobs.VideoInfo(_server.Add("slow.mp4", bytes), "Slow", FormatType.MP4);
            var output = Path.Combine(_folder, "slow.mp4");
            var task = Jobs.CreateTask(info, output, TaskAction.Download);
            // At a limit of 200000 the 400000-byte download is slow enough to pause midway, which
            // the length check below confirms.
            task.SpeedLimit = 200000;
            task.Start(null);
            Assert.True(Jobs.WaitFor(() => task.Processed > 0));

            task.Pause();
            Assert.True(Jobs.WaitFor(() => task.State == State.Paused));
            var pausedAt = new FileInfo(output).Length;
            Assert.True(pausedAt < bytes.Length);
            task.Resume();

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished));
            Assert.Equal(bytes, File.ReadAllBytes(output));
        }

        [Fact]
        public void A_link_that_is_not_found_ends_in_error_with_a_download_error()
        {
            // The URL is never added to the server, and the task must fail with
            // DownloadError.NoVideoFound.
            var info = Jobs.VideoInfo(_server.Url("missing.mp4"), "Missing", FormatType.MP4);
            var task = Jobs.CreateTask(info, Path.Combine(_folder, "missing.mp4"), TaskAction.Download);

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Error));
            var error = Assert.IsType<DownloadError>(task.Error);
            Assert.Equal(DownloadError.NoVideoFound, error.Error);
        }

        [Fact]
        public void The_speed_limit_holds_the_download_to_about_its_rate()
        {
            var bytes = LocalServer.RandomBytes(150000);
            var info = Jobs.VideoInfo(_server.Add("limited.mp4", bytes), "Limited", FormatType.MP4);
            var task = Jobs.CreateTask(info, Path.Combine(_folder, "limited.mp4"), TaskAction.Download);
            // 150000 bytes at a limit of 100000 take about 1.5 seconds. The assertion allows down
            // to 1.3 seconds.
            task.SpeedLimit = 100000;
            var watch = Stopwatch.StartNew();

            task.Start(null);

            Assert.True(Jobs.WaitFor(() => task.State == State.Finished));
            Assert.True(watch.Elapsed.TotalSeconds >= 1.3, "took " + watch.Elapsed.TotalSeconds);
        }

        [Fact]
        public void The_task_manager_pauses_and_resumes_all_and_sums_progress()
        {
            var manager = new TaskCollection();
            var tasks = Enumerable.Range(0, 2).Select(i =>
            {
                // Sizes of 300000 and 300001 bytes give each task its own file.
                var info = Jobs.VideoInfo(_server.Add("m" + i + ".mp4", LocalServer.RandomBytes(300000 + i)), "M" + i, FormatType.MP4);
                return Jobs.CreateTask(info, Path.Combine(_folder, "m" + i + ".mp4"), TaskAction.Download);
            }).ToList();
            tasks.ForEach(manager.Add);
            // The limit is set on the collection, not on each task, and is changed to 0 after
            // ResumeAll.
            manager.SetSpeedLimit(150000);
            tasks.ForEach(task => task.Start(null));
            Assert.True(Jobs.WaitFor(() => tasks.All(task => task.Processed > 0)));

            manager.PauseAll();
            Assert.True(Jobs.WaitFor(() => manager.IsAllPaused()));
            // A total progress between 0.01 and 0.99 shows it is a fraction of both tasks, taken
            // while both are paused partway.
            Assert.InRange(manager.GetTotalProgress(), 0.01, 0.99);
            manager.ResumeAll();
            manager.SetSpeedLimit(0);

            Assert.True(Jobs.WaitFor(() => manager.IsAllCompleted()));
            Assert.All(tasks, task => Assert.Equal(State.Finished, task.State));
        }
    }
}
