/*
 * Exception that carries a ConfigurationServiceStatus, stored once by the constructor and read
 * back through Status; no message reaches the base class.
 */
using System;
namespace QuaroFen.ArtemisManager.Exceptions
{
    public class ConfigurationServiceException : Exception
    {
        ConfigurationServiceStatus status;

        public ConfigurationServiceException(ConfigurationServiceStatus status)
        {
            this.status = status;
        }

        public ConfigurationServiceStatus Status { get => status;}
    }
}
