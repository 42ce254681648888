/*
 * Lists the message kinds Mediator uses as keys: callbacks registered under one value run only
 * when NotifyColleagues is called with that same value.
 */
namespace VideoDownloader.Tools.Mediator
{
    public enum ViewModelMessage
    {
        LoginPasswordChanged,
        LoginCompleted,
        LoginCancelled,
        CapsLockStatus,
        MediaFileStatusChanged,
        QualitySelectViewGridColumnSizeChanged,
        MainWindowActivateRequested,

        BrowserPluginMessageReceived,

        ApplicationClosing,

        AutomationViewModelCreated,

        MainViewShowed,

        AddAccountConfirmed,
        EditAccountConfirmed,
        AddAccountCancelled,
        EditAccountCancelled,

        AccountChanged,
        CloseAccountDropOuts,

        SignalReceived


    }
}
