/*
 * Hands out a content reader for a requested configuration reader kind.
 */
namespace QuaroFen.ConfigReaders
{
    public interface IContentReaderFactory
    {
        IContentReader GetContentReader(ConfigReaderType configReaderType);
    }
}
