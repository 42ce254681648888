/*
 * Abstract, serializable record of one download choice: output path and type, chosen action,
 * export flag, parsed video info and persistent parameters. The constructor sets all of them, and
 * only PersistentParameters and VideoQualityInfoMap can change afterwards. Each subclass
 * implements Visit, so a visitor can act on the concrete result type.
 */
using System.Collections.Generic;
using Drawing = System.Drawing;
using AlvaLin;

namespace VideoDownloader.Model {
	[System.Serializable]
	public abstract class AbstractSelectionResult {
		private readonly bool _needToExportToiTunes;
		private readonly OutputType _outputType;
		private readonly Enums.TaskAction _selectedAction;
		private readonly AbstractInfo _abstractVideoInfo;

		/// <summary>
		/// This is the only field that is not readonly, so the PersistentParameters setter can
		/// replace it after construction.
		/// </summary>
		private TaskParameter.PersistentParameters _persistentParameters;

		protected AbstractSelectionResult(bool needToExportToiTunes, string outputPath, OutputType outputType, Enums.TaskAction selectedAction, AbstractInfo abstractVideoInfo, TaskParameter.PersistentParameters persistentParameters) {
			_outputPath = outputPath;
			_needToExportToiTunes = needToExportToiTunes;
			_outputType = outputType;
			_selectedAction = selectedAction;
			_abstractVideoInfo = abstractVideoInfo;
			_persistentParameters = persistentParameters;
		}

		/// <summary>
		/// Double-dispatch hook: each subclass passes itself to the visitor overload for its own
		/// type.
		/// </summary>
		public abstract void Visit(ISelectionResultVisitor visitor);

		/// <summary>
		/// The constructor does not set this map, so it stays null until a caller assigns it.
		/// </summary>
		public Dictionary<SingleVideoInfo, QualityInfo> VideoQualityInfoMap { get; set;}

		private readonly string _outputPath;

		public string OutputPath {
			get { return _outputPath; }
		}

		public TaskParameter.PersistentParameters PersistentParameters {
			get { return _persistentParameters ; }
			set { _persistentParameters = value; }
		}

		public bool NeedToExportToiTunes {
			get { return _needToExportToiTunes; }
		}
		public OutputType OutputType {
			get { return _outputType; }
		}
		public Enums.TaskAction SelectedAction {
			get { return _selectedAction; }
		}

		public AlvaLin.AbstractInfo AbstractVideoInfo {
			get { return _abstractVideoInfo; }
		}

	}
}
