/*
 * Categories of task failure, each tied through LocalizableDescription to a resource key whose
 * text becomes the member's description when the attribute is built. Values 0 to 15 are distinct;
 * the last three members are aliases that reuse another member's value.
 */
namespace VideoDownloader.Model.Enums
{
    public enum ErrorMessageCategory
    {
        [LocalizableDescription("TaskErrorUnknown")]
        Unknown = 0,

        [LocalizableDescription("TaskErrorWrongProxyProblem")]
        WrongProxy = 1,

        [LocalizableDescription("TaskErrorConnectionProblem")]
        ConnectionProblems = 2,

        [LocalizableDescription("TaskErrorExtractProblem")]
        CannotExtractAudio = 3,

        [LocalizableDescription("TaskErrorConverterProblem")]
        ConversionFailed = 4,

        [LocalizableDescription("TaskErrorDirectoryProblem")]
        CannotCreateDirectory = 5,

        [LocalizableDescription("TaskErrorSaveFileProblem")]
        CannotSave = 6,

        [LocalizableDescription("TaskErrorVideoNotFound")]
        NoVideoFound = 7,

        [LocalizableDescription("TaskErrorNotEnoughFreeSpace")]
        NotEnoughFreeSpaceError = 8,

        [LocalizableDescription("TaskErrorDetectProblem")]
        DetectError = 9,

        [LocalizableDescription("TaskErrorDetectProblemPrivateVideo")]
        DetectErrorPrivateVideo = 10,

        /// <summary>
        /// Carries no LocalizableDescription attribute, so no localized description is attached to
        /// it.
        /// </summary>
        InitializationError = 11,

        [LocalizableDescription("TaskErrorInvalidObjectState")]
        InvalidObjectState = 12,

        [LocalizableDescription("TaskErrorIOProblem")]
        IOProblems = 13,

        [LocalizableDescription("TaskErrorOutputPathProblem")]
        OutputPathIssue = 14,

        [LocalizableDescription("TaskErrorParsingProblem")]
        ParsingProblems = 15,

        /// <summary>
        /// Aliases carry no attribute of their own and compare equal to the member whose value they
        /// reuse.
        /// </summary>
        UnknownError = Unknown,

        InternetProblems = ConnectionProblems,

        PrivateVideo = DetectErrorPrivateVideo
    }
}
