/*
 * Runs one media conversion as a queue action. A derived class supplies a MediaConverterBase
 * through CreateConverter and must call InitializeMediaConverter, which sets state Initialized so
 * Start or Continue can launch it. Converter events drive the rest: progress updates accumulate
 * working time and speed samples for Speed and EstimatedTime, while end and error callbacks set
 * the final state and raise completion events. Pause and Resume change State at once but hand the
 * converter calls to a MultiThreadQueue.
 */
using VideoDownloader.Common.Tools;
using VideoDownloader.Model;
using VideoDownloader.Model.Actions;
using VideoDownloader.Model.CustomEventArgs;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.ThreadSafeQueue;
using AlvaLin;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Subtasks;
using VideoDownloader.Model.TaskManagers;
using VideoDownloader.Model.Tasks;
using VideoDownloader.Tools;
using Logger = NLog.Logger;

namespace VideoDownloader.Model.Actions
{
    public abstract class ConvertActionBase : 
        IConvertAction
    {
        private ConversionError _error;
        private State   _state;
        private double  _progress;
        protected string _outputFile;
        private MediaConverterBase _converter;
        private TimeSpan _conversionTime;
        /// <summary>
        /// Recent speed samples in percent per second; Speed averages them, smoothing single
        /// updates.
        /// </summary>
        private readonly Queue<double>  _conversionSpeeds = new Queue<double>( MaxConversionSpeedsSize );
        private QualityInfo     _info;
        private DateTime _lastConversionStartTime;
        private DateTime _lastConversionEndTime;

        private readonly MultiThreadQueue _queue;
        private readonly QueueAction _resume;
        private readonly QueueAction _pause;

        private const int MaxConversionSpeedsSize = 10;

        protected ConvertActionBase( string outputFile )
        {
            _progress = 0;
            _queue = new MultiThreadQueue();
            _resume = new QueueAction( ResumeConversion );
            _pause = new QueueAction( PauseConversion );

            _outputFile = outputFile;
            _state = State.Created;
        }

        /// <summary>
        /// Returns the path unchanged when no file exists there; otherwise returns the path
        /// produced by FilenameTools.AddIndexToExistingFile.
        /// </summary>
        protected static string InitOutputFile( string outputFile )
        {
            string output = outputFile;
            if ( File.Exists( output ) )
            {
                output = FilenameTools.AddIndexToExistingFile( output );
            }
            return output;
        }

        public IError Error
        {
            get { return _error; }
        }

        public TimeSpan EstimatedTime
        {
            get { return CalculateEstimatedTime(); }
        }

        public double Processed
        {
            get { return 100.0 - _progress; }
        }

        public double Progress
        {
            get { return _progress; }
        }

        protected abstract MediaConverterBase CreateConverter();

        /// <summary>
        /// Remaining percent divided by average speed: at progress 40 and speed 2 this gives 60 / 2
        /// = 30 seconds. A speed within 0.01 of zero, including when there are no samples, yields a
        /// fixed one-minute estimate instead.
        /// </summary>
        private TimeSpan CalculateEstimatedTime()
        {
            double speed = Speed;
            if ( !( Math.Abs( speed - 0 ) > 0.01 ) )
            {
                return TimeSpan.FromMinutes( 1 );
            }

            return TimeSpan.FromSeconds( ( 100 - _progress ) / speed );
        }

        public double Speed
        {
            get
            {
                if ( _conversionSpeeds.Any() )
                {
                    return _conversionSpeeds.Average();
                }
                return 0;
            }
        }

        public State State
        {
            get { return _state; }
            // Setting the current value raises nothing. Entering Error forces progress to 100 and
            // raises ProgressChanged and QueueItemCompleted before StateChanged.
            private set
            {
                if ( _state == value )
                {
                    return;
                }

                _state = value;
                if ( _state == State.Error )
                {
                    _progress = 100;

                    OnProgressChanged( Progress );
                    OnQueueItemCompleted();
                }
                OnStateChanged( _state, Error );
            }
        }

        public event ProgressChangedEventHandler ProgressChanged;
        public event StateChangedEventHandler StateChanged;
        public event ActionChangedEventHandler ActionChanged;
        public event QueueItemCompletedEventHandler QueueItemCompleted;

        public event QueueItemReadyToStartEventHandler QueueItemReadyToStart;

        public event CompletedEventHandler Completed;

        private void OnProgressChanged( double progress )
        {
            ProgressChanged?.Invoke( this, new ProgressChangedEventArgs( progress ) );
        }

        private void OnStateChanged( State state, IError error = null )
        {
            StateChanged?.Invoke( this, new StateChangedEventArgs( state, error ) );
        }

        private void OnQueueItemCompleted()
        {
            QueueItemCompleted?.Invoke(this, new EventArgs());
        }

        private void OnCompleted( string outputPath )
        {
            Completed?.Invoke( this, new CompletedEventArgs( outputPath ) );
        }

        private void OnQueueItemReadyToStart()
        {
            QueueItemReadyToStart?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Only an Initialized action starts; parameters is not used.
        /// </summary>
        public void Start( object parameters )       
        {
            if ( State != State.Initialized )
            {
                return;
            }

            StartNormally();
        }

        /// <summary>
        /// An unfinished action that is collected stops its converter and removes its output file.
        /// </summary>
        ~ConvertActionBase()
        {
            if ( _state.IsFinished() ) return;
            System.Threading.Thread.CurrentThread.IsBackground = false;

            _converter.Stop();

            FileOperations.RemoveFile( _outputFile, 0 );
        }

        private void StartNormally()
        {
            State = State.Working;
            _lastConversionStartTime = DateTime.Now;
            _converter.StartConversion();
        }

        /// <summary>
        /// Closes the current working interval into _conversionTime before pausing, so paused time
        /// is not counted toward speed.
        /// </summary>
        private void PauseConversion()
        {
            _lastConversionEndTime = DateTime.Now;
            _conversionTime += _lastConversionEndTime - _lastConversionStartTime;
            _converter.Pause(); 
        }

        /// <summary>
        /// State becomes Paused immediately, while the converter pause itself is queued.
        /// </summary>
        public void Pause()
        {
            if( !_state.IsWorking() )
            {
                return;
            }

            State = State.Paused;
            _queue.Queue( _pause );
        }

        private void ResumeConversion()
        {
            _lastConversionStartTime = DateTime.Now;
            _converter.Resume();
        }

        public void Resume()
        {
            if ( !_state.IsPaused() )
            {
                return;
            }

            State = State.Working;
            _queue.Queue( _resume );
        }

        /// <summary>
        /// Stops the current run, builds a fresh converter (Initialized on success, Error on
        /// failure) and re-registers with ActionQueues.Conversions.
        /// </summary>
        public void Restart()
        {
            Stop();
            InitializeMediaConverter();
            ActionQueues.Conversions.Add( this );
        }

        /// <summary>
        /// Does nothing before a converter exists. A finished state is kept rather than overwritten
        /// with Stopped; either way the converter stops, progress is forced to 100 and speed
        /// samples are dropped.
        /// </summary>
        public void Stop()
        {
            if ( _converter == null )
            {
                return;
            }

            if ( !_state.IsFinished() )
            {
                State = State.Stopped;
            }
            _converter.Stop();
            _progress = 100;
            _conversionSpeeds.Clear();
            ActionQueues.Conversions.Remove( this );
        }

        /// <summary>
        /// Moves a Working or Paused action to Waiting; only a working converter needs the queued
        /// pause.
        /// </summary>
        public void Wait()
        {
            if ( State != State.Paused && State != State.Working )
            {
                return;
            }

            if ( State == State.Working )
            {
                _queue.Queue( _pause );
            }

            State = State.Waiting;
        }

        /// <summary>
        /// Returns 0 for a negative count or any state other than Initialized, Waiting or working
        /// in queue, and 1 otherwise, after calling Start or Resume as the state requires.
        /// </summary>
        public int Continue( int count )
        {
            if ( count < 0 )
            {
                return 0;
            }

            if ( State.IsWorkingInQueue() )
            {
                return 1;
            }

            if ( State != State.Initialized &&
                 State != State.Waiting )
            {
                return 0;
            }

            if ( State == State.Initialized )
            {
                Start( null );
            }

            if ( State == State.Waiting )
            {
                Resume();
            }

            return 1;
        }

        /// <summary>
        /// Assigns _state directly, so success raises no StateChanged; a failure while creating or
        /// subscribing becomes InternalConversionError with an explicit StateChanged.
        /// </summary>
        protected void InitializeMediaConverter()
        {
            try
            {
                _converter = CreateConverter();
                SubscribeToConverterEvents(_converter);
                _state = State.Initialized;
            }
            catch ( Exception )
            {
                _state = State.Error;
                _error = ConversionError.InternalConversionError;
                OnStateChanged( _state, _error );
            }
        }

        private void SubscribeToConverterEvents(MediaConverterBase converter)
        {
            converter.ProgressChanged += ConverterProgressChanged;
            converter.ConversionEnded += ConverterConversionEnded;
            converter.ErrorOccured += ConverterErrorOccured;
        }

        /// <summary>
        /// Time and state are settled and the action leaves ActionQueues.Conversions before the
        /// converter stops, the input is deleted and completion events carry the output path.
        /// </summary>
        private void ConverterConversionEnded( object sender )
        {
            UpdateConversionTime();

            State = State.Finished;
            _progress = 100;
            _conversionSpeeds.Clear();

            ActionQueues.Conversions.Remove( this );
            _converter.Stop();
            DeleteInputFile();

            OnQueueItemCompleted();
            OnCompleted( _outputFile );
        }

        public abstract List<string> TempPathes { get; }

        protected abstract void DeleteInputFile();

        /// <summary>
        /// Adds the time since the last start and moves the start to now, so each span counts once:
        /// starting at 0 s, updates at 10 s and 15 s add 10 s, then 5 s.
        /// </summary>
        private void UpdateConversionTime()
        {
            _lastConversionEndTime = DateTime.Now;
            _conversionTime += _lastConversionEndTime - _lastConversionStartTime;
            _lastConversionStartTime = DateTime.Now;
        }

        /// <summary>
        /// Speed is cumulative progress over cumulative working time: 30 percent after 15 seconds
        /// gives 2 percent per second. The oldest sample is dropped once the count passes
        /// MaxConversionSpeedsSize.
        /// </summary>
        private void AddSpeedToCollection()
        {
            if ( _conversionSpeeds == null )
            {
                return;
            }

            double speed = _progress / _conversionTime.TotalSeconds;

            if ( _conversionSpeeds.Count > MaxConversionSpeedsSize )
            {
                _conversionSpeeds.Dequeue();
            }
            _conversionSpeeds.Enqueue( speed );
        }

        /// <summary>
        /// The error is copied first so the StateChanged event carries it.
        /// </summary>
        private void ConverterErrorOccured( object sender )
        {
            _error = _converter.Error;
            State = State.Error;
        }

        /// <summary>
        /// The converter passes progress as the sender, unboxed as an int; a null sender is
        /// ignored.
        /// </summary>
        private void ConverterProgressChanged( object sender )
        {
            if ( sender == null )
            {
                return;
            }
            _progress = (int) sender;

            UpdateConversionTime();

            AddSpeedToCollection();

            OnProgressChanged( _progress );
        }

        public TaskAction CurrentAction { get { return TaskAction.Convert; } }


        public int WorkingTasksCount { get { return 1; } }

        public int SpeedLimit { private get; set; }
    }
}
