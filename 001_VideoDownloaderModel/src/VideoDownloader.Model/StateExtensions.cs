/*
 * Defines State, a set of eight process states built as static instances, and extension methods
 * that classify a state or pick one representative state from many. Because the constructor is
 * private and no equality is overridden, comparisons, list membership and grouping all rely on the
 * reference identity of these shared instances. The foreground-state helpers count occurrences and
 * return the first state in a priority order that appears in the input.
 */
using System.Collections.Generic;
using System.Linq;

namespace VideoDownloader.Model
{
    public static class StateExtensions
    {
        /// <summary>
        /// Queue-waiting means Initialized or Waiting; queue-working means Working or Paused, per
        /// the static lists on State.
        /// </summary>
        public static bool IsWaitingInQueue(this State state)
        {
            return State.QueueWaitingStates.Contains(state);
        }

        public static bool IsWorkingInQueue(this State state)
        {
            return State.QueueWorkingStates.Contains(state);
        }

        public static bool IsWorkingPausedWaiting(this State state)
        {
            return state.IsWorkingPaused() || state == State.Waiting;
        }

        public static bool IsWorkingPaused(this State state)
        {
            return state.IsWorking() || state.IsPaused();
        }

        public static bool IsError(this State state)
        {
            return state == State.Error;
        }

        public static bool IsWorking(this State state)
        {
            return state == State.Working;
        }

        public static bool IsPaused(this State state)
        {
            return state == State.Paused;
        }

        public static bool IsFinished(this State state)
        {
            return state == State.Finished;
        }

        public static bool IsWaiting(this State state)
        {
            return state == State.Waiting;
        }

        /// <summary>
        /// Same test as IsWaitingInQueue: true for Initialized or Waiting.
        /// </summary>
        public static bool IsQueued(this State state)
        {
            return State.QueueWaitingStates.Contains(state);
        }

        /// <summary>
        /// Counts each distinct state in the input, then walks the priorities in order and returns
        /// the first one with a nonzero count; when none match, including for empty input, it
        /// returns Initialized. Example: input Paused, Finished, Paused gives counts Paused 2 and
        /// Finished 1; with the default order Working is skipped and Paused is returned.
        /// </summary>
        private static State GetForegroundState(this IEnumerable<State> states, IEnumerable<State> priorities)
        {
            var countedStates = states
                .GroupBy(currentState => currentState, (state, groupedStates) => new { Key = state, Count = groupedStates.Count() })
                .ToDictionary(stateCount => stateCount.Key, stateCount => stateCount.Count);

            return priorities.FirstOrCustomDefault(
                priority =>
                {
                    int count;
                    return countedStates.TryGetValue(priority, out count) && count > 0;
                }, State.Initialized);
        }

        /// <summary>
        /// Returns the first element passing the predicate, or defaultValue when none does; Where
        /// is lazy, so enumeration stops at the first match.
        /// </summary>
        public static T FirstOrCustomDefault<T>(this IEnumerable<T> enumerable, 
            System.Func<T, bool> predicate, T defaultValue)
        {
            foreach (var item in enumerable.Where(predicate))
            {
                return item;
            }

            return defaultValue;
        }

        /// <summary>
        /// Active states outrank idle ones: Working, then Paused, Waiting, Initialized, Stopped,
        /// Finished, with Error last, so a batch holding one Error and one Finished reports
        /// Finished. Created is absent, so all-Created input yields Initialized.
        /// </summary>
        public static State GetForegroundState(this IEnumerable<State> states)
        {
            var stateList = new List<State>() 
            { 
                State.Working, 
                State.Paused, 
                State.Waiting, 
                State.Initialized, 
                State.Stopped,
                State.Finished,
                State.Error
            };

            return states.GetForegroundState(stateList);
        }

        /// <summary>
        /// Same counting, but Error comes first, so a single Error among Working items makes the
        /// result Error; Stopped also moves ahead of Initialized here.
        /// </summary>
        public static State GetForegroundStateWhenErrorImportant(this IEnumerable<State> states)
        {
            var stateList = new List<State>() 
            { 
                State.Error,
                State.Working, 
                State.Paused, 
                State.Waiting, 
                State.Stopped,
                State.Initialized,
                State.Finished
            };

            return states.GetForegroundState(stateList);
        }
    }

    public class State
    {
        /// <summary>
        /// Codes are 0, powers of two, or -1 for Error; they are used only in the switches inside
        /// this class.
        /// </summary>
        const int CreatedValue = 0;
        const int InitializedValue = 1;
        const int PausedValue = 2;
        const int WorkingValue = 4;
        const int StoppedValue = 8;
        const int FinishedValue = 16;
        const int WaitingValue = 32;
        const int ErrorValue = -1;

        const string CreatedString = "Created";
        const string InitializedString = "Initialized";
        const string PausedString = "Paused";
        const string WorkingString = "Working";
        const string StoppedString = "Stopped";
        const string FinishedString = "Finished";
        const string WaitingString = "Waiting";
        const string ErrorString = "Error";

        public static readonly State Created = new State(CreatedValue);
        public static readonly State Initialized = new State(InitializedValue);
        public static readonly State Paused = new State(PausedValue);
        public static readonly State Working = new State(WorkingValue);
        public static readonly State Stopped = new State(StoppedValue);
        public static readonly State Finished = new State(FinishedValue);
        public static readonly State Error = new State(ErrorValue);
        public static readonly State Waiting = new State(WaitingValue);

        /// <summary>
        /// Static initializers run in textual order, so these lists are built after the state
        /// fields above and hold non-null entries.
        /// </summary>
        public static readonly IList<State> QueueWaitingStates = new List<State>() { Initialized, Waiting };
        public static readonly IList<State> QueueWorkingStates = new List<State>() { Working, Paused };

        int _state;

        /// <summary>
        /// Private, so the eight static fields are the only instances; with no Equals override, ==
        /// and Contains compare references, which is sound because of this.
        /// </summary>
        State(int state)
        {
            this._state = state;
        }

        /// <summary>
        /// True only for Paused and Working, the same pair that IsInProgress checks.
        /// </summary>
        public bool IsPauseResumeAvailable()
        {
            switch (this._state)
	        {
                case PausedValue:
                case WorkingValue:
                    return true;
                default:
                    return false;
	        }
        }

        public string Name
        {
            get { return GetStringByValue(_state); }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Maps the code to its name; an unlisted code yields an empty string, though the private
        /// constructor receives only listed codes.
        /// </summary>
        static string GetStringByValue(int value)
        {
            switch (value)
            {
                case CreatedValue:
                    return CreatedString;

                case InitializedValue:
                    return InitializedString;

                case PausedValue:
                    return PausedString;

                case WorkingValue:
                    return WorkingString;

                case StoppedValue:
                    return StoppedString;

                case FinishedValue:
                    return FinishedString;

                case ErrorValue:
                    return ErrorString;

                case WaitingValue:
                    return WaitingString;

                default:
                    return string.Empty;
            }
        }

        public bool IsInProgress
        {
            get
            {
                return (this._state == WorkingValue || this._state == PausedValue);
            }
        }
    }
}
