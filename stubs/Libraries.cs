// Stand-ins for the two asset libraries that src/ imports: SimpleFileBrowser (only
// FileBrowserHelpers.FileExists is called) and Hellmade.Sound (imported, nothing of it called).
namespace SimpleFileBrowser
{
    public static class FileBrowserHelpers
    {
        public static bool FileExists(string path) => System.IO.File.Exists(path);
    }
}

namespace Hellmade.Sound
{
    // A namespace exists for `using` only while it holds a type.
    internal static class Library
    {
    }
}
