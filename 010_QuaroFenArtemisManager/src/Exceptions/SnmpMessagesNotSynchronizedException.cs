/*
 * Parameterless exception with no message or data, so only its type tells callers what happened.
 */
using System;
namespace QuaroFen.ArtemisManager.Exceptions
{
    public class SnmpMessagesNotSynchronizedException : Exception
    {
        public SnmpMessagesNotSynchronizedException()
        {
        }
    }
}
