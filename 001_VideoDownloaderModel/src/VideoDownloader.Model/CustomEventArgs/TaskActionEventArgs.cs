namespace VideoDownloader.Model.CustomEventArgs
{
    using System;

    using VideoDownloader.Model.Enums;

    /// <summary>
    /// Event argument that contains state of task.
    /// </summary>
    public class TaskActionEventArgs : EventArgs
    {
        /// <summary>
        /// _currentAction field.
        /// </summary>
        private TaskAction _currentAction;

        /// <summary>
        /// Gets actual state of task.
        /// </summary>
        public TaskAction CurrentAction
        {
            // The field is assigned only in the constructor, so every handler of one event sees
            // the same action.
            get
            {
                return this._currentAction;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskActionEventArgs"/> class.
        /// </summary>
        /// <param name="currentAction">
        /// The current action.
        /// </param>
        public TaskActionEventArgs(TaskAction currentAction)
        {
            this._currentAction = currentAction;
        }
    }
}
