/*
 * Model carrying a single settable GoogleWallet value.
 */
namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class Aid
    {
        public GoogleWallet googleWallet { get; set; }
    }
}
