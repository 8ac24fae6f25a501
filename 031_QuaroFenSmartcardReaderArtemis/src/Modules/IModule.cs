namespace QuaroFen.Smartcard.Reader.Artemis.Modules
{
  /// <summary>
  /// A module attached to the reader (smart module, side car, expansion module).
  /// </summary>
  public interface IModule
  {
  }
}
