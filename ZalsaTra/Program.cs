namespace ZalsaTra
{
    /// <summary>
    /// The entry point that UWP generates from App.xaml.
    /// </summary>
    public static class Program
    {
        static void Main(string[] args)
        {
            // Start runs the app and returns only when it exits.
            Windows.UI.Xaml.Application.Start((p) => new App());
        }
    }
}
