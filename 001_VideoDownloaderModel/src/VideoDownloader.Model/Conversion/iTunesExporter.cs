/*
 * Queues finished files for iTunes and adds them on a background worker. ConvertFinished detects
 * iTunes when no processor exists, appends file names to FilesToiTunes, and starts the worker
 * unless it is busy. The worker initializes iTunes and adds and removes each queued file in turn.
 * On completion it frees the iTunes library and clears ITunesProc, so the next call detects again.
 * Failures are reported only through ExportToiTunesErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using VideoDownloader.Common;
using FMiTunesLib;
using NLog;
using ErrorCode = FMiTunesLib.State.ErrorCode;

namespace VideoDownloader.Model.Conversion
{
    internal class iTunesExporter
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds only the most recent error message; a later successful run leaves an earlier
        /// message in place.
        /// </summary>
        public string ExportToiTunesErrorMsg = string.Empty;
        public List<string> FilesToiTunes;
        private BackgroundWorker _exportToiTunesWorker;
        public iTunesProcessor ITunesProc;

        /// <summary>
        ///     Initializes a new instance of the <see cref="iTunesExporter" /> class.
        /// </summary>
        public iTunesExporter()
        {
            ExportToiTunesErrorMsg = string.Empty;
        }

        /// <summary>
        ///     Handles the RunWorkerCompleted event of the _exportToiTunesWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.RunWorkerCompletedEventArgs" /> instance containing the event data.</param>
        private void ExportToiTunesWorkerRunWorkerCompleted(object sender,
            RunWorkerCompletedEventArgs e)
        {
            // Runs after every worker pass, whether it succeeded or not, so each batch starts with
            // a fresh detect and initialize.
            ITunesProc.freeITunesLib();
            ITunesProc = null;
            GC.Collect();
        }

        /// <summary>
        ///     Handles the DoWork event of the _exportToiTunesWorker control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.DoWorkEventArgs" /> instance containing the event data.</param>
        private void ExportToiTunesWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // The assignment chain sets the worker thread's UI culture to that thread's current
            // culture.
            Thread.CurrentThread.CurrentUICulture =
                Thread.CurrentThread.CurrentCulture = CultureInfo.CurrentCulture;
            ExportToiTunes();
        }

        /// <summary>
        ///     Exports to i tunes.
        /// </summary>
        private void ExportToiTunes()
        {
            try
            {
                _logger.Debug("iTunes initilialization begin: " + DateTime.Now);

                ErrorCode result = ITunesProc.initialize();
                _logger.Debug("iTunes initilialization end: " + DateTime.Now);

                // If initialization fails, the queued files stay in FilesToiTunes for the next
                // run.
                if (result != ErrorCode.NoError)
                {
                    ExportToiTunesErrorMsg = FreemakeCommon.MsgTextErrInitiTunes;
                    return;
                }
                _logger.Debug("iTunes add track begin: " + DateTime.Now);

                // Count is re-read on each pass and i is stepped back after each removal, so the
                // loop always takes the head of the list and also reaches files appended while it
                // runs.
                for (int i = 0; i < FilesToiTunes.Count(); i++)
                {
                    if (ITunesProc.addTrack(FilesToiTunes[i]) != ErrorCode.NoError)
                    {
                        // A failed add records the error, but the file is still removed and the
                        // loop moves on.
                        ExportToiTunesErrorMsg = FreemakeCommon.MsgTextErrExpToiTunes;
                    }
                    FilesToiTunes.RemoveRange(i, 1);
                    i--;
                }
                _logger.Debug("iTunes add track end: " + DateTime.Now);
            }
            catch
            {
                // An exception ends the pass; files not yet removed stay queued.
                ExportToiTunesErrorMsg = FreemakeCommon.MsgTextErrExpToiTunes;
            }
        }

        /// <summary>
        ///     Converts the finished.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void ConvertFinished(string filename)
        {
            if (ITunesProc == null)
            {
                ITunesProc = new iTunesProcessor();
                bool detected = true;
                ErrorCode errCode = ITunesProc.detectITunes(ref detected);
                // Processing continues only when detection returned NoError and found iTunes; in
                // every other case the file is not queued.
                if (((errCode == ErrorCode.NoError) && !detected) || (errCode != ErrorCode.NoError))
                {
                    ExportToiTunesErrorMsg = FreemakeCommon.MsgTextErrInitiTunes;
                    ITunesProc.freeITunesLib();
                    ITunesProc = null;
                    GC.Collect();
                    return;
                }
            }

            if (FilesToiTunes == null)
            {
                FilesToiTunes = new List<string>();
            }
            FilesToiTunes.Add(filename);

            if (_exportToiTunesWorker == null)
            {
                _exportToiTunesWorker = new BackgroundWorker();
                _exportToiTunesWorker.DoWork += ExportToiTunesWorkerDoWork;
                _exportToiTunesWorker.RunWorkerCompleted +=
                    ExportToiTunesWorkerRunWorkerCompleted;
                _exportToiTunesWorker.RunWorkerAsync();
            }
            else
            {
                if (!_exportToiTunesWorker.IsBusy)
                {
                    // A busy worker is not restarted; the file just appended waits in the shared
                    // list.
                    _exportToiTunesWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        ///     Converts the finished.
        /// </summary>
        /// <param name="filenames">The filenames.</param>
        public void ConvertFinished(IEnumerable<string> filenames)
        {
            // Same steps as the single-file overload, appending every name from filenames. An
            // empty sequence still starts a worker pass, which initializes iTunes with nothing to
            // add.
            if (ITunesProc == null)
            {
                ITunesProc = new iTunesProcessor();
                var detected = true;
                ErrorCode errCode = ITunesProc.detectITunes(ref detected);
                if (((errCode == ErrorCode.NoError) && !detected) || (errCode != ErrorCode.NoError))
                {
                    ExportToiTunesErrorMsg = FreemakeCommon.MsgTextErrInitiTunes;
                    ITunesProc.freeITunesLib();
                    ITunesProc = null;
                    GC.Collect();
                    return;
                }
            }

            if (FilesToiTunes == null)
            {
                FilesToiTunes = new List<string>();
            }
            foreach (string filename in filenames)
            {
                FilesToiTunes.Add(filename);
            }

            if (_exportToiTunesWorker == null)
            {
                _exportToiTunesWorker = new BackgroundWorker();
                _exportToiTunesWorker.DoWork += ExportToiTunesWorkerDoWork;
                _exportToiTunesWorker.RunWorkerCompleted +=
                    ExportToiTunesWorkerRunWorkerCompleted;
                _exportToiTunesWorker.RunWorkerAsync();
            }
            else
            {
                if (!_exportToiTunesWorker.IsBusy)
                {
                    _exportToiTunesWorker.RunWorkerAsync();
                }
            }
        }
    }
}
