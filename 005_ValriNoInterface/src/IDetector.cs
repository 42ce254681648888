/*
 * Contract opened with a SingleVideoInfo and a DetectMode, then exposing completion state and a
 * uint error code.
 */
namespace AlvaLin
{
    public interface IDetector
    {
        bool Open(SingleVideoInfo info, DetectMode level);
        bool isCompleted { get; }
        uint Error { get; }
    }
}
