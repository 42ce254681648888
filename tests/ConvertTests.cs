/*
 * Runs conversions through the model's tasks and actions against a sample video served by the
 * local server, then checks the container name, streams and duration of each output file through
 * the Jobs helpers. FvdBrandingFeature.Purchased is static and shared, so each test that depends
 * on it sets it before creating its task. A VideoTask's subtask is chosen when CreateTask runs and
 * is read back by reflection. The last test checks ConverterUtils results on presets without
 * running any encoder.
 */
using System;
using System.IO;
using AlvaLin;
using AlvaLin.BusinessLogic.Advantage;
using FMMediaFormatsLib;
using Tests.Helpers;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.Tasks;
using Xunit;

namespace Tests
{
    public class ConvertTests : JobTest
    {
        [Theory]
        [InlineData(ConversionType.MP3, "mp3", "audio")]
        [InlineData(ConversionType.AVI, "avi", "video,audio")]
        public void A_served_video_downloads_and_converts(ConversionType conversionType, string format, string streams)
        {
            // With Purchased true, FvdBrandingFeature.IsApplicable returns false.
            FvdBrandingFeature.Purchased = true;
            var info = Jobs.VideoInfo(_server.Add("clip.mp4", Jobs.SampleVideo()), "Clip", FormatType.MP4);
            var output = Path.Combine(_folder, "clip." + format);
            var task = Jobs.CreateTask(info, output, TaskAction.Convert, conversionType);

            // Start returns at once, so the test polls the state instead of waiting on the call.
            task.Start(null);

            // Waiting for either Finished or Error lets a failed conversion end the wait early,
            // with the state shown in the message instead of a bare timeout.
            Assert.True(Jobs.WaitFor(() => task.State == State.Finished || task.State == State.Error, 120), "state " + task.State);
            Assert.Equal(State.Finished, task.State);
            Assert.Equal(format, Jobs.FormatName(output));
            // MP3 must keep only the audio stream, and AVI both streams, in that order.
            Assert.Equal(streams, Jobs.Streams(output));
        }

        [Fact]
        public void The_branding_check_decides_between_the_two_subtasks()
        {
            var info = Jobs.VideoInfo(_server.Add("brand.mp4", Jobs.SampleVideo()), "Brand", FormatType.MP4);

            // Flipping the flag between the two CreateTask calls gives one task of each kind from
            // the same info, because the check is read while the task is built.
            FvdBrandingFeature.Purchased = false;
            var unpaid = (VideoTask)Jobs.CreateTask(info, Path.Combine(_folder, "unpaid.mp4"), TaskAction.Download);
            FvdBrandingFeature.Purchased = true;
            var paid = (VideoTask)Jobs.CreateTask(info, Path.Combine(_folder, "paid.mp4"), TaskAction.Download);

            Assert.IsType<DownloadAndConvertWithLogoSubtask>(Subtask(unpaid));
            Assert.IsType<DownloadOnlySubtask>(Subtask(paid));

            // Only the unpaid task runs, so the logo path must still produce both streams and a
            // duration from 4.5 to 5.5 seconds.
            unpaid.Start(null);
            Assert.True(Jobs.WaitFor(() => unpaid.State == State.Finished || unpaid.State == State.Error, 120), "state " + unpaid.State);
            Assert.Equal(State.Finished, unpaid.State);
            Assert.Equal("video,audio", Jobs.Streams(Path.Combine(_folder, "unpaid.mp4")));
            Assert.InRange(Jobs.Duration(Path.Combine(_folder, "unpaid.mp4")), 4.5, 5.5);
        }

        [Fact]
        public void A_conversion_whose_input_cannot_be_opened_ends_in_error()
        {
            var input = Path.Combine(_folder, "broken.mp4");
            // A text file with a video extension makes the open step fail before any decoding.
            File.WriteAllText(input, "not a video");
            // The action is built directly, with no task around it and a default QualityInfo.
            var action = new ConvertAction(input, Path.Combine(_folder, "broken.avi"), ConversionType.AVI, new QualityInfo());
            var errors = 0;
            // Counting Error transitions shows that the error is raised exactly once.
            action.StateChanged += (sender, e) => { if (e.State == State.Error) errors++; };

            action.Start(null);

            Assert.True(Jobs.WaitFor(() => action.State == State.Error));
            Assert.Equal(ConversionError.CannotOpenFile, Assert.IsType<ConversionError>(action.Error).Error);
            Assert.Equal(1, errors);
        }

        [Fact]
        public void ConverterUtils_rules_for_a_preset_and_an_input()
        {
            var utils = new ConverterUtils();
            var avi = utils.GetPreset(ConversionType.AVI);
            var mp3 = utils.GetPreset(ConversionType.MP3);
            var ipod = utils.GetPreset(ConversionType.Apple);
            var profile = ConverterSettings.Instance.CodecProfiles[ipod.Video.CodecProfile];

            Assert.Equal("mp3", mp3.FormatFile.Format);
            Assert.Null(mp3.Video);
            // Stereo at 44100 Hz and 16 bits on the MP3 preset must give 192000.
            Assert.Equal(192000, utils.OutputAudioBitrate(mp3, 2, 44100, 16));
            // The GP3 preset turns stereo into mono, and AVI turns six channels into two.
            Assert.Equal(1, utils.OutputChannels(utils.GetPreset(ConversionType.GP3), new FormatCodecAudio { Channels = 2 }));
            Assert.Equal(2, utils.OutputChannels(avi, new FormatCodecAudio { Channels = 6 }));

            int width, height;
            // The Apple preset's codec profile is also passed in the Android call below. A
            // 1280x720 input must come out as 320x240.
            utils.OutputWidthHeight(ipod, profile, 1280, 720, out width, out height);
            Assert.Equal(new[] { 320, 240 }, new[] { width, height });
            // The odd 1281x721 input must give a height of 480 and an even width.
            utils.OutputWidthHeight(utils.GetPreset(ConversionType.Android), profile, 1281, 721, out width, out height);
            Assert.Equal(480, height);
            Assert.Equal(0, width % 2);

            // A time base of 1/30 must give a frame rate whose Quotient is 30.
            var frameRate = utils.GetCodecFramerate(new FormatCodecVideo { TimeBaseNum = 1, TimeBaseDen = 30 }, ipod, profile);
            Assert.Equal(30, frameRate.Quotient);
            Assert.True(utils.OutputVideoBitrate(ipod, profile, 320, 240, 25, new QualityInfo()) > 0);
            Assert.Equal(".avi", OutputType.FromActionAndQualityInfo(TaskAction.Convert, new QualityInfo(), ConversionType.AVI).GetFileExtension());
        }

        private static object Subtask(VideoTask task)
        {
            // Reads the non-public instance field _subtask through reflection, since VideoTask
            // does not expose it.
            return typeof(VideoTask).GetField("_subtask", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(task);
        }
    }
}
