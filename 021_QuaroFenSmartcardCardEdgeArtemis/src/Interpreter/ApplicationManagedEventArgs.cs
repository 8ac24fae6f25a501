/*
 * Event data that pairs an action string with the AssemblyInfo it applies to, and both can be
 * changed after construction.
 */
using System;

namespace QuaroFen.Smartcard.CardEdge.Artemis.Interpreter
{
    public class ApplicationManagedEventArgs : EventArgs
    {
        public ApplicationManagedEventArgs(String action, AssemblyInfo assembly)
        {
            Action = action;
            Assembly = assembly;
        }

        public String Action { get; set; }
        public AssemblyInfo Assembly { get; set; }
    }
}
