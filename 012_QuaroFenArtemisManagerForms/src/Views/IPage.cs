namespace QuaroFen.ArtemisManager.Forms.Views
{
    /// <summary>
    /// A page of the app whose binding context, when it is a view model, hears the page appear,
    /// disappear, go back and be disposed.
    /// </summary>
    public interface IPage
    {
    }
}
