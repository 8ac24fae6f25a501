// Stand-in for the Seos secure element of the Plugin.SeosAdmin mobile-keys SDK: the phone-side
// Seos admin application that answers the reader's APDUs during an admin session.
namespace Plugin.SeosAdmin.Abstractions
{
    public interface ISeosSecureElement
    {
        /// <summary>True once the reader has read the admin application's data in this session.</summary>
        bool IsAuthenticated { get; }

        /// <summary>Starts a new session: forgets the state of the previous one.</summary>
        void ResetSession();

        /// <summary>The answer to the reader's SELECT of the admin application.</summary>
        byte[] ResponseForSelectByAID();

        /// <summary>
        /// Answers one reader command; null when the element has no answer for it.
        /// reportsState tells whether the command carries the reader's state.
        /// </summary>
        byte[] Dispatch(byte[] command, out bool reportsState);
    }
}
