/*
 * Joins a separate video file and audio file into one MP4 output by running ffmpeg on a background
 * task, then deletes the two inputs. Start moves the state from Initialized to Working and runs
 * the join. The continuation turns the result either into Error plus the Error state, or into
 * Finished followed by a Completed event carrying the output path. Stop only marks the state
 * Stopped, which makes the continuation drop its result. Restart resets to Initialized and starts
 * again unless a join is running.
 */
using System.Threading.Tasks;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;

namespace VideoDownloader.Model.Actions
{
	public class VideoAudioMixAction : IStatefulProcess, IPlayable
	{
		private readonly string _inputVideoFile;
		private readonly string _inputAudioFile;
		private readonly string _outputFile;
		private readonly IFfmpegHelper _ffmpegHelper;
        private State _state;

		public VideoAudioMixAction(string inputVideoFile, string inputAudioFile, string outputFile, IFfmpegHelper ffmpegHelper)
		{
			_inputVideoFile = inputVideoFile;
			_inputAudioFile = inputAudioFile;
			_outputFile = outputFile;
			_ffmpegHelper = ffmpegHelper;
            State = State.Initialized;
        }

		private IError StartVideoAudioJoin()
		{
			try
			{
				// Copies both streams without re-encoding (-codec copy), overwrites an existing
				// output (-y), keeps ffmpeg from reading the console (-nostdin) and forces the MP4
				// container. The inputs are deleted only when ffmpeg exits with code 0, because
				// the helper throws otherwise.
				_ffmpegHelper.Start("-i \"{0}\" -i \"{1}\" -codec copy -y -nostdin -f mp4 \"{2}\"", _inputVideoFile, _inputAudioFile, _outputFile);
				DeleteInputFiles();
			}
			catch (System.Exception)
			{
                // Any exception reaching here becomes a ConversionFailed error, built through the
                // implicit uint conversion.
                return (ConversionError) ConversionError.ConversionFailed;
			}
			return null;
		}

		protected void DeleteInputFiles()
		{
			DeleteFile(_inputVideoFile);
			DeleteFile(_inputAudioFile);
		}

		/// <summary>
		/// An IOException during deletion is swallowed, so a locked input file stays on disk
		/// without failing the join.
		/// </summary>
		private static void DeleteFile(string file)
		{
			try
			{
				if (System.IO.File.Exists(file))
				{
					System.IO.File.Delete(file);
				}
			}
			catch (System.IO.IOException)
			{
			}
		}

        public void Start(object parameters)
        {
            // Start is ignored unless the action is Initialized, so a second call while Working or
            // after Finished does nothing.
            if (State != State.Initialized)
            {
                return;
            }
            State = State.Working;
            var task = new Task<IError>(StartVideoAudioJoin);
            task.ContinueWith(task1 =>
                {
                    // A Stop during the join wins: the result is discarded, and neither the Error
                    // state, Finished nor Completed is raised.
                    if (State == State.Stopped)
                    {
                        return;
                    }
                    if (task1.Result != null)
                    {
                        // Error is set before State so that the StateChanged event built in the
                        // setter carries it.
                        Error = task1.Result;
                        State = State.Error;
                    }
                    else
                    {
                        State = State.Finished;
                        OnCompleted(new CompletedEventArgs(_outputFile));
                    }
                });
            // The continuation is attached before the task starts, so it runs for every outcome of
            // the join.
            task.Start();
        }


        public event StateChangedEventHandler StateChanged;

		protected virtual void OnStateChanged(StateChangedEventArgs e)
		{
            var handler = StateChanged;
            if (handler != null)
			{
				handler(this, e);
			}
		}

		public event CompletedEventHandler Completed;

		protected virtual void OnCompleted(CompletedEventArgs e)
		{

            var handler = Completed;
            if (handler != null)
			{
				handler(this, e);
			}
		}

        public IError Error { get; private set; }

		public State State
		{
			get
			{
				return _state;
			}
			private set
			{
				if (_state == value)
				{
					return;
				}
				_state = value;
                OnStateChanged(new StateChangedEventArgs(State, Error));
			}
		}

        public void Stop()
        {
            State = State.Stopped;
        }

        public void Restart()
        {
            // A running join cannot be restarted. From any other state, including Stopped,
            // Finished or Error, the action resets to Initialized so that Start's guard lets it
            // run again.
            if (State == State.Working)
            {
                return;
            }
            State = State.Initialized;
            Start(null);
        }
    }
}
