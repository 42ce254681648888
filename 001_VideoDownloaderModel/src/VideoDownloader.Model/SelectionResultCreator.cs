/*
 * Builds the selection result for a parsed media info object through visitor dispatch. Each
 * supported Visit overload stores a result built from the link, path, action, output type,
 * duration, iTunes flag and persistent parameters passed to the constructor. Single videos and
 * full episodes yield a plain VideoSelectionResult, while a YouTube track also gets audio info
 * chosen for the selected video. Lists, nested lists and user channels throw
 * NotSupportedException.
 */
using System;
using AlvaLin;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskParameter;

namespace VideoDownloader.Model
{
	public class SelectionResultCreator : IInfoVisitor
	{
	    private readonly Link _selectedLink;
		private VideoSelectionResult _selectionResult;
        private readonly string _filePath;
        private readonly TaskAction _selectedAction;
	    private readonly OutputType _outputType;
        private readonly TimeSpan _duration;
        private readonly bool _needToExportToiTunes;
        private readonly PersistentParameters _parameters;

        public SelectionResultCreator(Link selectedLink, string filePath, TaskAction selectedAction, OutputType outputType, TimeSpan duration, bool needToExportToiTunes, PersistentParameters parameters)
        {
            _selectedLink = selectedLink;
            _filePath = filePath;
            _selectedAction = selectedAction;
            _outputType = outputType;
            _duration = duration;
            _needToExportToiTunes = needToExportToiTunes;
            _parameters = parameters;
        }

		public void Visit(SingleVideoInfo info)
		{
		    _selectionResult = new VideoSelectionResult(info, _selectedLink, _filePath, _selectedAction, _outputType, _duration, _parameters, _needToExportToiTunes);
		}

	    public void Visit(YoutubeTrackInfo info)
	    {
	        // Picks audio info matching the selected link's download info through BestAudioBinder,
	        // then passes it to a result type that carries both the video and the audio.
	        var audioInfo = new BestAudioBinder(info).GetAudioInfoByVideo(_selectedLink.DownloadInfo);

	        _selectionResult = new VideoWithAudioSelectionResult(info, _selectedLink, _filePath, _selectedAction, _outputType, _duration, _parameters, _needToExportToiTunes, audioInfo);
	    }

	    public void Visit(ListVideoInfo info)
		{
            // These collection overloads throw NotSupportedException and leave SelectionResult
            // unchanged.
            throw new NotSupportedException();
		}

	    public void Visit(ListListVideoInfo info)
		{
            throw new NotSupportedException();
		}

        public void Visit(UserChannelInfo info)
        {
            throw new NotSupportedException();
        }

        public void Visit(FullEpisodeInfo info)
		{
			_selectionResult = new VideoSelectionResult(info, _selectedLink, _filePath, _selectedAction, _outputType, _duration, _parameters, _needToExportToiTunes);
		}

		/// <summary>
		/// Null until a supported Visit runs; a later Visit replaces the earlier result.
		/// </summary>
		public VideoSelectionResult SelectionResult
		{
			get { return _selectionResult; }
		}
	}
}
