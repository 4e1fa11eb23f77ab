// Stand-in for WPF's CommandManager (PresentationCore), which Mono lacks: it holds only the
// members the program calls, and raises RequerySuggested at once, on the calling thread.
namespace System.Windows.Input
{
    public static class CommandManager
    {
        public static event EventHandler RequerySuggested;

        public static void InvalidateRequerySuggested() => RequerySuggested?.Invoke(null, EventArgs.Empty);
    }
}
