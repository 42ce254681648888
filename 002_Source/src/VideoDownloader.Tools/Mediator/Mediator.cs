using System;

namespace VideoDownloader.Tools.Mediator
{
    public sealed class Mediator
    {
        static readonly Mediator _instance;

        /// <summary>
        /// The runtime runs a static constructor once, before the first use of the type, so every
        /// caller shares this one instance without extra locking.
        /// </summary>
        static Mediator()
        { 
            _instance = new Mediator();
        }

        #region members
        private volatile object _locker = new object();

        /// <summary>
        /// shared dictionary/linkslist of messageID called by action (callback) (action is what you do)
        /// </summary>
        private MultiDictionary<ViewModelMessage, Action<object>> _linksList = new MultiDictionary<ViewModelMessage, Action<object>>();

        #endregion

        /// <summary>
        /// Private so that Instance is the only way to reach the mediator.
        /// </summary>
        private Mediator()
        {
            
        }

        /// <summary>
        /// Instance (singleton pattern)
        /// </summary>
        public static Mediator Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Add a delegate to link the message
        /// colleagues can register callbacks
        /// </summary>
        /// <param name="callback">method to be called , when specified message type is posted</param>
        /// <param name="message">message type (message id, that the callback will be member of</param>
        public void Register(Action<object> callback, ViewModelMessage message)
        {
            _linksList.Add(message, callback);
        }

        /// <summary>
        /// try to fire all callbacks related to the message-type
        /// </summary>
        /// <param name="message">message to send to the other ViewModels</param>
        /// <param name="args">that the other objects wants to be informed about</param>
        public void NotifyColleagues(ViewModelMessage message, object args)
        {
            // A message with no registered callbacks is simply ignored.
            if (_linksList.ContainsKey(message))
            {
                var callbackList = _linksList[message];
                foreach (var callback in callbackList)
                {
                    // Callbacks run on the caller's thread; an exception stops the remaining
                    // callbacks and reaches the sender.
                    callback(args);
                }
            }
        }
    }
}
