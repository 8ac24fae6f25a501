using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Runtime.Serialization;

namespace QuaroFen.PAC.Formats.CDF
{
    /// <summary>
    /// Exception class which records an exception type in Exception.Data.
    /// See GetExceptionType and SetExceptionType to see how that type is represented.
    /// </summary>
    [Serializable]
    public class CdfException : Exception
    {
        private static readonly string SymExceptionType = "exceptiontype";

        public CdfException()
        {
            ExceptionType = CdfExceptionType.Fatal;
            // Thread.Name is null for unnamed threads, so the "thread" entry may hold null.
            Data["thread"] = Thread.CurrentThread.Name;
        }

        public CdfException(CdfExceptionType type)
        {
            ExceptionType = type;
            Data["thread"] = Thread.CurrentThread.Name;
        }

        public CdfException(string message) : base(message)
        {
            ExceptionType = CdfExceptionType.Fatal;
            Data["thread"] = Thread.CurrentThread.Name;
        }

        public CdfException(string message, CdfExceptionType type) : base(message)
        {
            ExceptionType = type;
            Data["thread"] = Thread.CurrentThread.Name;
        }

        public CdfException(string message, Exception innerException) : base(message, innerException)
        {
            ExceptionType = CdfExceptionType.Fatal;
            Data["thread"] = Thread.CurrentThread.Name;
        }

        public CdfException(string message, CdfExceptionType type, Exception innerException) : base(message, innerException)
        {
            ExceptionType = type;
            Data["thread"] = Thread.CurrentThread.Name;
        }

        protected CdfException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // ExceptionType is not set here; it is restored with the rest of Data by the base
            // constructor, and only the thread name is overwritten with the deserializing thread's
            // name.
            Data["thread"] = Thread.CurrentThread.Name;
        }

        /// <summary>
        /// Extend Exception's public API
        /// </summary>
        public CdfExceptionType ExceptionType
        {
            get { return GetExceptionType(this); }
            set { SetExceptionType(this, value); }
        }

        /// <summary>
        /// Override GetObjectData to only call the base implementation.
        /// Since this class does not define any new fields that must be 
        /// saved, there's no need to perform any work here either. 
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Setter/getter methods for the exception type stored under a fixed key in Exception.Data 
        /// </summary>
        public static void SetExceptionType(Exception ex, CdfExceptionType type)
        {
            // The type is stored as its name string rather than the enum value, so it survives
            // wherever Data travels and GetExceptionType can parse it back.
            ex.Data[SymExceptionType] = type.ToString();
        }

        public static CdfExceptionType GetExceptionType(Exception ex)
        {
            // Parsing is case-insensitive and reads the name written by SetExceptionType, so the
            // stored value is an enum name such as "Fatal". If the key is missing, Data[...]
            // yields null and ToString throws NullReferenceException, so any exception not built
            // through these constructors must have SetExceptionType called first.
            return (CdfExceptionType)Enum.Parse(typeof(CdfExceptionType), ex.Data[SymExceptionType].ToString(), true);
        }

        /// <summary>
        /// Writes an exception and all inner exceptions in text form 
        /// into the given StringBuilder, which is cleared first.
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="sb"></param>
        public static void DoDisplayException(Exception ex, ref StringBuilder sb)
        {
            int level = 1;
            // The builder is emptied so repeated calls with the same builder do not accumulate
            // earlier dumps.
            sb.Length = 0;
            Exception cause = ex;
            while (cause != null)
            {
                DoDisplayException(cause, ref level, ref sb);
                cause = cause.InnerException;
                // Level numbers start at 1 for the outermost exception and increase by one per
                // InnerException; e.g. a wrapper around one cause prints levels 1 and 2.
                level ++;
            }
        }

        protected static void DoDisplayException(Exception ex, ref int level, ref StringBuilder sb)
        {
            sb.AppendFormat("================ Exception (level {0}) ================={1}", level, Environment.NewLine);
            sb.AppendFormat("Unique ex.message value: {0}{1}", ex.Message, Environment.NewLine);
            sb.AppendFormat("Unique ex.Source value: {0}{1}", ex.Source, Environment.NewLine);
            sb.AppendFormat("Unique ex.TargetSite value: {0}{1}", ex.TargetSite, Environment.NewLine);
            sb.AppendFormat("Unique ex.GetType value: {0}{1}", ex.GetType(), Environment.NewLine);
            sb.AppendFormat("{0}Stacktrace:{0}", Environment.NewLine);
            // StackTrace is null for an exception that was never thrown; Append(null) adds
            // nothing.
            sb.Append(ex.StackTrace);
            sb.Append(Environment.NewLine);
            sb.AppendFormat("{0}ex.Data pairs:{0}", Environment.NewLine);
            foreach (DictionaryEntry di in ex.Data)
            {
                sb.AppendFormat("\t[{0}]: {1}{2}", di.Key, di.Value, Environment.NewLine);
            }
            sb.AppendFormat("{0}", Environment.NewLine);
        }

        public static void Dump(Exception ex, StreamWriter sw)
        {
            StringBuilder sb = new StringBuilder(500);
            DoDisplayException(ex, ref sb);
            sb.Append("======================================================");
            // The writer is neither flushed nor closed here; the caller owns sw.
            sw.Write(sb.ToString());
        }

        /// <summary>
        /// Handles an exception
        /// </summary>
        /// <param name="ex">Exception being handled.</param>
        public static void HandleException(Exception ex)
        {
            // Rethrowing with "throw ex" resets the stack trace of ex to this point; callers of
            // Throw get a trace starting here.
            throw ex;
        }

        /// <summary>
        /// Creates a new exception with the given message and type and passes it 
        /// onto HandleException, which throws it.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="type">CAS exception type</param>
        public static void Throw(string message, CdfExceptionType type)
        {
            CdfException ex = new CdfException(message, type);
            // HandleException always throws, so control never returns past this call.
            HandleException(ex); // throws...
        }

        /// <summary>
        /// Creates a new exception that wraps around the provided exception 
        /// and passes it onto HandleException, which throws it.
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="type">CAS exception type</param>
        /// <param name="innerException">Wrapped exception</param>
        public static void Throw(string message, CdfExceptionType type, Exception innerException)
        {
            CdfException ex = new CdfException(message, type, innerException);
            HandleException(ex); // throws...
        }

        /// <summary>
        /// Returns the lowest exception type found among the CdfExceptions in the 
        /// exception chain, or Fatal if the chain holds none.
        /// <para/>
        /// Exception.Data contains the exception type in the format defined in CdfException.SetExceptionType
        /// </summary>
        /// <param name="ex">Exception</param>
        /// <returns></returns>
        public static CdfExceptionType GetGlobalType(Exception ex)
        {
            CdfExceptionType? curLevel = null;

            // A do/while checks ex before testing it, so a null argument throws
            // NullReferenceException on the first InnerException access rather than returning
            // Fatal.
            do
            {
                if (ex is CdfException)
                {
                    CdfException e = (CdfException)ex;

                    if (curLevel != null)
                    {
                        // Comparison uses the enum's underlying values, so "lowest" depends on the
                        // numeric order declared in CdfExceptionType.
                        if (curLevel > e.ExceptionType) { curLevel = e.ExceptionType; }
                    }
                    else
                    {
                        curLevel = e.ExceptionType;
                    }
                }

                ex = ex.InnerException;

            }
            while (ex != null);

            // No CdfException in the chain, default to CdfExceptionType.Fatal
            if (curLevel == null) { curLevel = CdfExceptionType.Fatal; }

            return curLevel.Value;
        }

        public static void SetGlobalType(Exception ex, CdfExceptionType newType)
        {
            // Same as GetGlobalType, a null ex throws on the first pass.
            do
            {
                if (ex is CdfException)
                {
                    CdfException e = (CdfException)ex;
                    // Only raises, never lowers: an inner exception already above newType keeps
                    // its type. Non-CdfException entries are skipped even if they carry a type in
                    // Data.
                    if (e.ExceptionType < newType)
                    {
                        e.ExceptionType = newType;
                    }
                }

                ex = ex.InnerException;

            }
            while (ex != null);
        }
    }
}
