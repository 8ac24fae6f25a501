/*
 * Lists the two kinds of configuration reader: file-based and web-based.
 */
namespace QuaroFen.ConfigReaders
{
    public enum ConfigReaderType
    {
        File,
        Web
    }
}
