/*
 * Builds a single-video task from the command line, runs it through the task manager and waits for
 * it to end. It wraps the URL as the only quality of a SingleVideoInfo and derives the output type
 * and path. A SelectionResultCreator visits that info, and its result goes with a TaskInfo to the
 * task factory. Event handlers print state and progress and release a wait handle. The exit code
 * is 0 on Finished, 1 on any other end and 2 on bad usage.
 */
using System;
using System.IO;
using System.Threading;
using AlvaLin;
using VideoDownloader.Model;
using VideoDownloader.Model.Conversion;
using VideoDownloader.Model.Enums;
using VideoDownloader.Model.Errors;
using VideoDownloader.Model.Parsing;
using VideoDownloader.Model.TaskManagers;
using VideoDownloader.Model.TaskParameter;
using VideoDownloader.Model.Tasks;

/// <summary>
/// Plays the UI's part: Example URL OUTPUT-FOLDER [download | extract | convert:MP3 | convert:AVI | ...]
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: Example URL OUTPUT-FOLDER [download | extract | convert:MP3 | convert:AVI | ...]");
            return 2;
        }
        var url = args[0];
        // The action defaults to download; "convert:MP3" splits into "convert" and "MP3".
        var choice = (args.Length > 2 ? args[2] : "download").Split(':');
        // Any word other than extract or convert, such as "foo", falls back to Download.
        var action = choice[0] == "extract" ? TaskAction.Extract : choice[0] == "convert" ? TaskAction.Convert : TaskAction.Download;
        // Parsed ignoring case, so convert:mp3 also works; a name that is not in the enum makes
        // Enum.Parse throw. Without a type, Unknown is used.
        var conversion = choice.Length > 1 ? (ConversionType)Enum.Parse(typeof(ConversionType), choice[1], true) : ConversionType.Unknown;

        // The title is the last path segment without its extension: a path of /v/clip.mp4 gives
        // clip.
        var title = Path.GetFileNameWithoutExtension(new Uri(url).AbsolutePath);
        var info = new SingleVideoInfo { m_url = url, m_title = title };
        // Only a .flv extension marks the format as FLV; any other extension is treated as MP4.
        info.AddVideoLinkInfo(new QualityInfo(url) { m_formatType = Path.GetExtension(url) == ".flv" ? FormatType.FLV : FormatType.MP4 });
        var quality = info.VideoLink[0];
        var outputType = OutputType.FromActionAndQualityInfo(action, quality, conversion);
        // The extension comes from the output type, so for a conversion it can differ from the
        // source's extension.
        var output = Path.Combine(Path.GetFullPath(args[1]), title + outputType.GetFileExtension());

        var creator = new SelectionResultCreator(new Link(quality, TimeSpan.Zero), output, action, outputType, TimeSpan.Zero, false, PersistentParameters.NotPersistent);
        // Visiting fills creator.SelectionResult, which the task parameters read, so this must
        // come before CreateTask.
        info.Visit(creator);
        var taskInfo = new TaskInfo { Title = title, Url = url, OutputName = output, SelectedAction = action, SelectedQuality = quality, OutputType = outputType, AbstractInfo = info };
        var task = TaskFactory.CreateTask(new VideoTaskParameters(creator.SelectionResult, taskInfo));
        var ended = new ManualResetEvent(false);
        IError error = null;
        // Runs on the thread that raises the event; it keeps the error and releases the wait on
        // either end state.
        StateChangedEventHandler stateChanged = (sender, e) =>
        {
            Console.WriteLine("state: " + StateName(e.State) + " (" + task.CurrentAction + ")");
            if (e.State == State.Error)
                error = e.Error;
            if (e.State == State.Finished || e.State == State.Error)
                ended.Set();
        };
        ProgressChangedEventHandler progressChanged = (sender, e) => Console.Write("\rprogress: {0:0}%   ", e.Progress);
        task.StateChanged += stateChanged;
        task.ProgressChanged += progressChanged;
        TaskManager.Instance.Add(task);
        task.Start(null);
        // Waits at most ten minutes; after a timeout the state check below reports failure.
        ended.WaitOne(TimeSpan.FromMinutes(10));
        Thread.Sleep(300);
        // The end is reported: what the task says after it (a finalizer stopping a conversion that never started) is not shown
        task.StateChanged -= stateChanged;
        task.ProgressChanged -= progressChanged;
        Console.WriteLine();

        // Any state but Finished, including a task still running after the timeout, returns 1.
        if (task.State != State.Finished)
        {
            Console.WriteLine("error: " + (error == null ? "none" : error.GetType().Name + " " + error.GetMessageCategory()));
            return 1;
        }
        Console.WriteLine("output: " + output + " (" + new FileInfo(output).Length + " bytes)");
        return 0;
    }

    private static string StateName(State state)
    {
        // Finds the static field of State that holds this instance and prints its name, falling
        // back to ToString.
        foreach (var field in typeof(State).GetFields())
            if (field.IsStatic && field.FieldType == typeof(State) && field.GetValue(null) == state)
                return field.Name;
        return state.ToString();
    }
}
