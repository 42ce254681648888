/*
 * Estimates output sizes from bitrates and durations for audio, for converted video links and for
 * playlists where only a target quality is known. The bitrate overloads compute bitrate / 8192 ×
 * seconds and add 3% to video totals. The Link overload of AudioSize uses link.AudioSize / 8
 * instead. For video links, the bitrates come from the preset for the conversion type, taken from
 * ConverterSettings, and from the link's stream details via the converter utilities; with no
 * preset, or on any error, they stay 0. Playlist defaults either use fixed bitrates for each
 * quality or run the preset math on a synthetic link of that quality's frame size.
 */
using System;
using System.Collections.Generic;
using VideoDownloader.Common.Presets;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Parsing;
using System.Linq;
using AlvaLin;

namespace VideoDownloader.Model {
	public class OutputSizeEstimator : IOutputSizeEstimator {
		#region user

		private readonly IConverterUtils _utils;

		/// <summary>
		/// Null falls back to a new ConverterUtils, which lets callers such as LinksCreatorVisitor
		/// construct this with no arguments.
		/// </summary>
		public OutputSizeEstimator( IConverterUtils utils = null ) {
			_utils = utils ?? new ConverterUtils(); 
		}

		private IConverterSettings _converterSettings;

		public IConverterSettings ConverterSettings {
			// Reads fall back to the shared ConverterSettings.Instance whenever nothing is
			// assigned, and setting null restores that fallback.
			get { return _converterSettings ?? Conversion.ConverterSettings.Instance; }
			set { _converterSettings = value; }
		}

		#endregion

		#region prototype

		public double AudioSize( IEnumerable<Link> links ) {
			// Example: a link with AudioSize 800 and 10 s gives 800 / 8 × 10 = 1000. An empty
			// sequence gives 0.
			return links.Sum( link => link.AudioSize / 8.0 * link.Duration.TotalSeconds );
		}

		public double AudioSize( double audioBitrate, TimeSpan duration ) {
			return AudioSize( audioBitrate, new List<double> { duration.TotalSeconds } );
		}

		public double AudioSize( double audioBitrate, IEnumerable<double> durations ) {
			// Example: 128000 with durations of 60 s and 30 s gives 128000 / 8192 × 90 = 1406.25.
			return durations.Sum( duration => audioBitrate / 8192.0 * duration );
		}

		public double VideoSize( IEnumerable<Link> links, ConversionType conversionType ) {
			var size = 0.0;
			foreach( var link in links ) {
				var audioBitrate = 0.0;
				var videoBitrate = 0.0;
				// Bitrates left at 0, from a missing preset or a failure, make this link add
				// nothing to the total.
				GetBitrates( link, conversionType, ref audioBitrate, ref videoBitrate );
				size += VideoSize( videoBitrate, audioBitrate, new[] { link.Duration.TotalSeconds } );
			}
			return size;
		}

		public double VideoSize( double videoBitrate, double audioBitrate, IEnumerable<double> durations ) {
			// Example: 1000000 video plus 128000 audio for 10 s gives 1128000 / 8192 × 10 × 1.03 ≈
			// 1418.3.
			return durations.Sum( duration => ( videoBitrate + audioBitrate ) / 8192.0 * duration * 1.03 );
		}

		/// <summary>
		/// Audio always comes from the fixed table for the quality; only the video bitrate depends
		/// on the type.
		/// </summary>
		public double DefaultVideoSize( IEnumerable<double> durations, PlaylistQuality quality, ConversionType type = ConversionType.Unknown ) {
			return VideoSize( DefaultVideoBitrate( quality, type ), DefaultAudioBitrate( quality ), durations );
		}

		#endregion

		#region infrastructure

		private Preset GetCurrentPreset( ConversionType conversionType ) {
			var presetKey = conversionType.GetPresetKey();
			var presetName = conversionType.GetPresetName();
			// The preset list is chosen by the type's key, and the preset is matched by name. No
			// name match gives null, and a lookup that throws is caught in GetBitrates.
			return ConverterSettings.Presets[ presetKey ].FirstOrDefault( preset => presetName == preset.Name );
		}

		/// <summary>
		/// Both ref values keep what they held on entry (0 at both call sites) when no preset
		/// matches or any step throws, because the catch swallows every exception.
		/// </summary>
		private void GetBitrates( Link link, ConversionType type, ref double audioBitrate, ref double videoBitrate ) {
			try {
				var currentPreset = GetCurrentPreset( type );
				if( currentPreset != null ) {
					audioBitrate = CalcAudioBitrate( link, currentPreset );
					videoBitrate = CalcVideoBitrate( link, currentPreset );
				}
			} catch { ; }
		}

		private double CalcAudioBitrate( Link link, Preset currentPreset ) {
			// The sample format is turned into an index, and then the utilities compute the
			// preset's output audio bitrate from channels and sample rate.
			var chIdx = _utils.SampleFormatToInt( link.DownloadInfo.m_audio.SampleFormat );
			return _utils.OutputAudioBitrate( currentPreset, link.DownloadInfo.m_audio.Channels, link.DownloadInfo.m_audio.SampleRate, chIdx );
		}

		private double CalcVideoBitrate( Link link, Preset currentPreset ) {
			var videoBitrate = 0.0;
			Common.CodecProfiles.VideoCodecProfile videoProfile = null;
			// A preset with no video section, or a profile lookup that yields null, leaves the
			// video bitrate at 0.
			if( currentPreset.Video != null ) {
				videoProfile = ConverterSettings.CodecProfiles[ currentPreset.Video.CodecProfile ];
			}
			if( videoProfile != null ) {
				var fps = link.DownloadInfo.m_video.FrameRate;
				// Example: a rate of 0 becomes 25 before the bitrate is computed.
				var targetFps = ( fps > 1 ? fps : 25.0 ); // avoid fps unknown case
				videoBitrate = _utils.OutputVideoBitrate( currentPreset, videoProfile, link.DownloadInfo.m_video.Width, link.DownloadInfo.m_video.Height, targetFps, link.DownloadInfo );
			}
			return videoBitrate;
		}

		private double DefaultAudioBitrate( PlaylistQuality quality ) {
			switch( quality ) {
				case PlaylistQuality.MobileQuality:
					// Fixed audio bitrates used by DefaultVideoSize. Unlisted qualities, such as
					// AudioOnly, get 128000.
					return 64 * 1000.0;
				case PlaylistQuality.TVQuality:
					return 96 * 1000.0;
				case PlaylistQuality.DVDQuality:
					return 128 * 1000.0;
				case PlaylistQuality.HDQuality:
				case PlaylistQuality.FullHDQuality:
					return 192 * 1000.0;
				default:
					return 128 * 1000.0;
			}
		}

		private double DefaultVideoBitrate( PlaylistQuality quality, ConversionType type ) {
			var audioBitrate = 0.0;
			var videoBitrate = 0.0;
			// An unknown type uses the fixed table. Any other type runs the preset math on a
			// synthetic link, and its audio result is dropped, since DefaultVideoSize takes audio
			// from the fixed table.
			if( type == ConversionType.Unknown ) {
				videoBitrate = GetDefaultVideoBitrateByQuality( quality );
			} else {
				var defLink = GetDefaultLink( quality );
				GetBitrates( defLink, type, ref audioBitrate, ref videoBitrate );
			}

			return videoBitrate;
		}

		private double GetDefaultVideoBitrateByQuality( PlaylistQuality quality ) {
			double defVBitrate;
			switch( quality ) {
				case PlaylistQuality.MobileQuality:
					defVBitrate = 320 * 1000.0;
					break;
				case PlaylistQuality.TVQuality:
					defVBitrate = 600 * 1000.0;
					break;
				case PlaylistQuality.DVDQuality:
					defVBitrate = 850 * 1000.0;
					break;
				case PlaylistQuality.HDQuality:
					defVBitrate = 2.5 * 1000 * 1000.0;
					break;
				case PlaylistQuality.FullHDQuality:
					defVBitrate = 4.5 * 1000 * 1000.0;
					break;
				// Unlisted qualities get 0, so DefaultVideoSize then counts only audio.
				default:
					defVBitrate = 0.0;
					break;
			}
			return defVBitrate;
		}

		/// <summary>
		/// Builds a link with the quality's frame size, zero duration and empty audio details. An
		/// unlisted quality leaves both adapters at their defaults.
		/// </summary>
		private Link GetDefaultLink( PlaylistQuality quality ) {
			var aInfo = new FormatCodecAudioAdapter();
			var vInfo = new FormatCodecVideoAdapter();

			switch( quality ) {
				case PlaylistQuality.MobileQuality:
					aInfo.Channels = 0;
					aInfo.SampleRate = 0;
					aInfo.SampleFormat = SampleFormat.Unknow;
					vInfo.Width = 320;
					vInfo.Height = 240;
					break;
				case PlaylistQuality.TVQuality:
					aInfo.Channels = 0;
					aInfo.SampleRate = 0;
					aInfo.SampleFormat = SampleFormat.Unknow;
					vInfo.Width = 640;
					vInfo.Height = 360;
					break;
				case PlaylistQuality.DVDQuality:
					aInfo.Channels = 0;
					aInfo.SampleRate = 0;
					aInfo.SampleFormat = SampleFormat.Unknow;
					vInfo.Width = 800;
					vInfo.Height = 480;
					break;
				case PlaylistQuality.HDQuality:
					aInfo.Channels = 0;
					aInfo.SampleRate = 0;
					aInfo.SampleFormat = SampleFormat.Unknow;
					vInfo.Width = 1280;
					vInfo.Height = 720;
					break;
				case PlaylistQuality.FullHDQuality:
					aInfo.Channels = 0;
					aInfo.SampleRate = 0;
					aInfo.SampleFormat = SampleFormat.Unknow;
					vInfo.Width = 1920;
					vInfo.Height = 1080;
					break;
			}

			var emptyInfo = new QualityInfo { m_audio = aInfo, m_video = vInfo };
			// A zero duration is harmless here, because only bitrates are read from this link.
			return new Link( emptyInfo, new TimeSpan() );
		}

		#endregion

	}
}
