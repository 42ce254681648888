// Stand-in for WPF's System.Windows.Media brushes (PresentationCore), which Mono lacks: Link keeps a brush for
// the size column of the quality list. Nothing is drawn.
namespace System.Windows.Media
{
    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class Brushes
    {
        private static readonly SolidColorBrush _gray = new SolidColorBrush("Gray");

        public static SolidColorBrush Gray
        {
            get { return _gray; }
        }
    }
}
