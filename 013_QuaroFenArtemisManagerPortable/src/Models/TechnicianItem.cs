namespace QuaroFen.ArtemisManager.Portable.Models
{
    /// <summary>
    /// Provides a boolean selection item with technician information.
    /// </summary>
    public class TechnicianItem : BooleanItem
    {
        public UserInfo UserInfo { get; private set; }
        public string Email { get; private set; }

        /// <summary>
        /// userInfo and its Email must not be null.
        /// </summary>
        public TechnicianItem(UserInfo userInfo) : base(userInfo.Name)
        {
            Email = userInfo.Email.Value;
            UserInfo = userInfo;
        }
    }
}
