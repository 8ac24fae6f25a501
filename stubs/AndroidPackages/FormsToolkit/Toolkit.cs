// Replacement for the FormsToolkit library's Android part: its Init, which readies nothing that
// the app uses.
namespace FormsToolkit.Droid
{
    public static class Toolkit
    {
        public static bool IsInitialized { get; private set; }

        public static void Init() => IsInitialized = true;
    }
}
