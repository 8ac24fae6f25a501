/*
 * Holds the data for a notification: title, message text, a type string, a list of failure
 * reasons, a stop flag, and a list of Option entries, each pairing an action string with a label.
 * The properties only read and write private fields, so nothing is validated and both lists stay
 * null until assigned.
 */
using System.Collections.Generic;

namespace QuaroFen.ArtemisManager.Portable.Models
{
    public class AppNotification
    {
        private string _messageTitle;
        private string _message;
        private List<string> _reasonForFailure;
        private List<Option> _options;
        private bool _stopProceeding;
        private string _messageType;
        public string messageTitle { get { return _messageTitle; } set { _messageTitle = value; } }
        public string message { get { return _message; } set { _message = value; } }
        public List<string> reasonForFailure { get { return _reasonForFailure; } set { _reasonForFailure = value; } }
        public List<Option> options { get { return _options; } set { _options = value; } }
        public bool stopProceeding { get { return _stopProceeding; } set { _stopProceeding = value; } }
        public string messageType { get { return _messageType; } set { _messageType = value; } }
    }

    public class Option
    {
        private string _action;
        private string _label;
        public string action { get { return _action; } set { _action = value; } }
        public string label { get { return _label; } set { _label = value; } }
    }
}
