namespace QuaroFen.Smartcard.Reader.Artemis.Programming
{
  using System.Collections.Generic;

  public interface IProgrammer
  {
    /// <summary>
    /// Should be true only after ConnectProgrammingDevice has succeeded, before Program is called.
    /// </summary>
    bool Connected { get; }
    /// <summary>
    /// Returns false when programming fails rather than throwing.
    /// </summary>
    bool Program(string firmwareFileName);
    bool ConnectProgrammingDevice();

    /// <param name="fileName">
    /// Name of the file to be validated 
    /// </param>
    /// <returns>
    /// True if the file, given which extension is should have, exists. 
    /// </returns>
    bool ValidFile(string fileName);
    /// <summary>
    /// The extensions of the file to be programmed that this programmer will accept
    /// </summary>
    IEnumerable<string> AcceptedExtensions { get; }

    /// <summary>
    /// Path to the tools required for programming
    /// </summary>
    string ToolsLocation { get; set; }
  }
}
