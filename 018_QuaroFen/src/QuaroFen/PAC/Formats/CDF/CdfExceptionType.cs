namespace QuaroFen.PAC.Formats.CDF
{
    /// <summary>
    /// Severity of a CdfException, most severe first: a lower value is a more severe type.
    /// </summary>
    public enum CdfExceptionType
    {
        Fatal,
        Error,
        Warning
    }
}
