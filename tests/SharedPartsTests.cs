/*
 * Tests shared helpers: the registry wrapper, the message mediator, culture-to-site-code mapping,
 * text and HTML parsing, HTTP and file byte reads, error-category mapping, SiteID name round trips
 * and State priority rules. Each test builds its own input and checks results only through public
 * calls. The HTTP test serves its content from a LocalServer that is disposed at the end of its
 * using block. The registry test writes under a fresh subkey and removes that subkey before it
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Tests.Helpers;
using ValriNo;
using VideoDownloader.Model;
using VideoDownloader.Model.Enums;
using VideoDownloader.Tools;
using VideoDownloader.Tools.Mediator;
using Xunit;

namespace Tests
{
    public class SharedPartsTests
    {
        [Fact]
        public void Regedit_writes_and_reads_back_each_kind()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, so each run writes to its
            // own subkey and never reads values left by another run.
            var path = @"Software\VideoDownloaderTests\" + Guid.NewGuid().ToString("N");
            var regedit = new Regedit(path);
            // The test opens with true before writing and with false before reading back.
            regedit.Open(true);
            regedit.SetValue("int", 42);
            regedit.SetValue("string", "text");
            regedit.SetValue("bool", true);
            regedit.SetValue("double", 2.5);
            regedit.SetValue("bytes", new byte[] { 1, 2, 3 });
            regedit.Close();

            regedit.Open(false);
            Assert.Equal(42, regedit.GetValue("int", 0));
            Assert.Equal("text", regedit.GetValue("string", "none"));
            Assert.True(regedit.GetValue("bool", false));
            Assert.Equal(2.5, regedit.GetValue("double", 0d));
            Assert.Equal(new byte[] { 1, 2, 3 }, regedit.GetValue("bytes", new byte[0]));
            // A name that was never written yields the supplied default, here 7.
            Assert.Equal(7, regedit.GetValue("missing", 7));
            regedit.Close();
            Assert.True(Regedit.RemoveCurrentUserSubkeyTree(path));
            // A new wrapper on the LocalMachine hive, never opened, is expected to return the
            // supplied default 2.5.
            Assert.Equal(2.5, new Regedit(path, Microsoft.Win32.RegistryHive.LocalMachine).GetValue("double", 2.5));
        }

        [Fact]
        public void Mediator_calls_every_callback_of_the_message_and_none_of_another()
        {
            // The lambdas capture this local list, so only these three callbacks can add to it.
            var received = new List<string>();
            Mediator.Instance.Register(args => received.Add("first " + args), ViewModelMessage.AccountChanged);
            Mediator.Instance.Register(args => received.Add("second " + args), ViewModelMessage.AccountChanged);
            Mediator.Instance.Register(args => received.Add("other " + args), ViewModelMessage.LoginCancelled);

            Mediator.Instance.NotifyColleagues(ViewModelMessage.AccountChanged, "x");

            // Both AccountChanged callbacks run in registration order, and the LoginCancelled
            // callback never runs.
            Assert.Equal(new[] { "first x", "second x" }, received);
        }

        /// <summary>
        /// zh-HK maps to "tw", not to a code of its own, and an unknown culture such as xx-YY falls
        /// back to "en".
        /// </summary>
        [Theory]
        [InlineData("ja-JP", "jp")]
        [InlineData("el-GR", "gr")]
        [InlineData("pt-BR", "br")]
        [InlineData("zh-HK", "tw")]
        [InlineData("de-DE", "de")]
        [InlineData("xx-YY", "en")]
        public void SiteCulture_maps_a_culture_to_its_site_code(string culture, string code)
        {
            Assert.Equal(code, new SiteCulture(culture).GetSiteLanguageCodeByCulture());
        }

        [Fact]
        public void Misc_and_HexOperations_read_small_html()
        {
            const string html = "<div><span id=\"t\">Title</span><a href=\"x\">";
            string element = null;
            // The result is the text between the start and end markers, without either marker.
            Assert.True(Misc.getHtmlElement(html, "<span id=\"t\">", "</span>", ref element));
            Assert.Equal("Title", element);
            // This returns false because the start marker is not in the HTML.
            Assert.False(Misc.getHtmlElement(html, "<table>", "</table>", ref element));
            // 1:02:05 gives 1*3600 + 2*60 + 5 = 3725 seconds.
            Assert.Equal(3725, Misc.TotalSeconds("1:02:05"));

            string text = null;
            // Both %20 and a bare + decode to a space.
            Assert.True(HexOperations.fromUTF8toString("a%20b+c", ref text));
            Assert.Equal("a b c", text);
            // An encoded %2B becomes a literal plus, not a space.
            Assert.True(HexOperations.fromUTF8toString("1%2B1", ref text));
            Assert.Equal("1+1", text);

            // "5 Mb" counts binary megabytes: 5 * 1024 * 1024 = 5242880 bytes.
            Assert.Equal(5 * 1024 * 1024, Misc.TotalBytes("size: 5 Mb"));
            Assert.Equal("h\u00e9llo", Misc.ReEncode(Encoding.UTF8, Encoding.Unicode, "h\u00e9llo"));
            string key = "unset";
            // With no "v=" marker in the URL, parsing fails.
            Assert.False(Misc.parseVideoKey("http://127.0.0.1/watch", "v=", 3, ref key));
            // The expected key is the three characters after the marker, "abc".
            Assert.True(Misc.parseVideoKey("http://127.0.0.1/watch?v=abc", "v=", 3, ref key));
            Assert.Equal("abc", key);
        }

        [Fact]
        public void Misc_reads_xml_and_bytes_from_a_local_server()
        {
            using (var server = new LocalServer())
            {
                var xmlUrl = server.Add("info.xml", Encoding.UTF8.GetBytes("<root><video url=\"v.flv\" size=\"10\"/></root>"));
                var table = new Hashtable();
                // The listed attributes of the "video" element are read into the table under their
                // own names.
                Assert.True(Misc.parseXML(xmlUrl, "video", new List<string> { "url", "size" }, ref table));
                Assert.Equal("v.flv", table["url"]);

                var binUrl = server.Add("file.bin", LocalServer.RandomBytes(1000));
                long length = 0;
                Assert.True(Misc.getFileLengthFromHttp(binUrl, ref length));
                Assert.Equal(1000, length);
                byte[] bytes = null;
                // The range 10 to 20 yields ten bytes starting at offset 10, so the end index is
                // exclusive.
                Assert.True(Misc.getByteSequenceFromHttp(binUrl, 10, 20, ref bytes));
                Assert.Equal(new ArraySegment<byte>(LocalServer.RandomBytes(1000), 10, 10), bytes);
                // A path never added to the server makes the length query fail.
                Assert.False(Misc.getFileLengthFromHttp(server.Url("missing"), ref length));

                var file = System.IO.Path.Combine(LocalServer.TempFolder(), "file.bin");
                System.IO.File.WriteAllBytes(file, LocalServer.RandomBytes(1000));
                // The range 990 to 1000 reads the last ten bytes of the 1000-byte file.
                Assert.True(Misc.getByteSequenceFromFile(file, 990, 1000, ref bytes));
                Assert.Equal(new ArraySegment<byte>(LocalServer.RandomBytes(1000), 990, 10), bytes);
            }
        }

        [Fact]
        public void Error_handlers_and_messages_map_codes_to_categories()
        {
            var handler = new VideoDownloader.Model.ErrorHandlers.DownloaderErrorHandler();
            Assert.Equal(ErrorMessageCategory.ConnectionProblems, handler.ParseError(129).GetMessageCategory());
            Assert.Equal(ErrorMessageCategory.NoVideoFound, handler.ParseError(19).GetMessageCategory());
            Assert.Equal(ErrorMessageCategory.WrongProxy, handler.ParseError(131).GetMessageCategory());
            // Code 1 is expected to fall into the Unknown category.
            Assert.Equal(ErrorMessageCategory.Unknown, handler.ParseError(1).GetMessageCategory());
            Assert.Equal(ErrorMessageCategory.ConversionFailed, new VideoDownloader.Model.ErrorHandlers.ConverterErrorHandler().ParseError(VideoDownloader.Model.Errors.ConversionError.ConversionFailed).GetMessageCategory());
            Assert.Equal(ErrorMessageCategory.OutputPathIssue, new VideoDownloader.Model.ErrorHandlers.OfflineExtractErrorHandler().ParseError(VideoDownloader.Model.Errors.OfflineExtractActionError.OutputPathIsNotCorrect).GetMessageCategory());
            Assert.False(new VideoDownloader.Model.Errors.ConversionError() == null);
            Assert.True(new VideoDownloader.Model.Errors.DownloadError(1) != null);
            Assert.Equal(VideoDownloader.Common.DravotoCommon.MsgTitleNoVideo, VideoDownloader.Model.Parsing.ParsingErrorHandler.GetMessage(ParsingResult.NoLinks));
            Assert.NotNull(AlvaLin.SiteID.YouTube.GetSiteThumbnail());
            // FitImage is expected to return an image even when given null.
            Assert.NotNull(new VideoDownloader.Model.Parsing.ThumbnailTools().FitImage(null));
        }

        [Fact]
        public void Every_SiteID_comes_back_as_itself_from_its_name_as_the_history_reads_it()
        {
            // Every enum value's name must parse back to that same value with a case-insensitive
            // parse.
            foreach (AlvaLin.SiteID site in Enum.GetValues(typeof(AlvaLin.SiteID)))
                Assert.Equal(site, (AlvaLin.SiteID)Enum.Parse(typeof(AlvaLin.SiteID), site.ToString(), true));
        }

        [Fact]
        public void State_foreground_rules()
        {
            var states = new[] { State.Finished, State.Error, State.Working };
            // Among Finished, Error and Working, Working is the foreground state.
            Assert.Equal(State.Working, states.GetForegroundState());
            // When errors are marked important, Error outranks Working.
            Assert.Equal(State.Error, states.GetForegroundStateWhenErrorImportant());
            // An empty set of states yields Initialized.
            Assert.Equal(State.Initialized, new State[0].GetForegroundState());
            Assert.True(State.Paused.IsWorkingPaused());
            Assert.False(State.Finished.IsWorking());
        }
    }
}
