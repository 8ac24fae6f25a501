using System;
using System.Security.Cryptography.X509Certificates;

using log4net;
using log4net.Config;
using log4net.Repository.Hierarchy;
using Interpreter = QuaroFen.Smartcard.CardEdge.Artemis.Interpreter;

namespace QuaroFen.Smartcard.CardEdge.Artemis.Interpreter
{
    /// <summary>
    /// A delegate to report Persistent Memory Report.
    /// </summary>
    /// <param name="currentAllocatedMemory">Memory in bytes which is currently allocated.</param>
    /// <param name="totalAvailableMemory">Total Memory available to allocate.</param>
    public delegate void InterpreterPersistentMemoryReportNotifier(int currentAllocatedMemory, int totalAvailableMemory);
}
