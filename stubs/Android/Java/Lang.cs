// Stand-in for the Java.Lang / Java.Lang.Reflect bindings of the phone: Java.Lang.Object is the
// base of every platform object; its Class answers by .NET reflection over the object's type.
using System;
using System.Linq;
using System.Reflection;

namespace Android.Runtime
{
    /// <summary>An object with a counterpart on the Java side.</summary>
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        static long nextHandle;
        readonly IntPtr handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle));

        public IntPtr Handle => handle;

        /// <summary>The Java class of this object.</summary>
        public Class Class => Class.FromType(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class ReflectiveOperationException : Exception
    {
        public ReflectiveOperationException(string message) : base(message) { }
    }

    public class NoSuchMethodException : ReflectiveOperationException
    {
        public NoSuchMethodException(string message) : base(message) { }
    }

    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }

    /// <summary>
    /// A Java class. Its name follows the binding's rule: the namespace in lower case, then the
    /// type name (Plugin.NFC.NFCService gives "plugin.nfc.NFCService").
    /// </summary>
    public sealed class Class : Object
    {
        readonly Type type;

        Class(Type type)
        {
            this.type = type;
        }

        public static Class FromType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            return new Class(type);
        }

        public string Name => JavaName(type);

        public string SimpleName => type.Name;

        internal Type Type => type;

        internal static string JavaName(Type type)
        {
            string ns = type.Namespace;
            string name = type.Name.Replace('+', '$');
            return string.IsNullOrEmpty(ns) ? name : ns.ToLowerInvariant() + "." + name;
        }

        /// <summary>
        /// Finds a method by name and parameter classes, hidden (non-public) ones included; throws
        /// NoSuchMethodException as Java does when there is none.
        /// </summary>
        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var wanted = (parameterTypes ?? new Class[0]).Select(c => c.type).ToArray();
            for (Type t = type; t != null; t = t.BaseType)
            {
                var found = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase)
                                         && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(wanted));
                if (found != null)
                    return new Reflect.Method(found);
            }
            throw new NoSuchMethodException(Name + "." + name);
        }

        public override string ToString() => "class " + Name;
    }

    /// <summary>A boxed Java boolean, as returned by reflective calls.</summary>
    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        public bool BooleanValue() => Value;
        public override string ToString() => Value ? "true" : "false";
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo method;

        internal Method(MethodInfo method)
        {
            this.method = method;
        }

        public string Name => method.Name;

        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            object result;
            try
            {
                result = method.Invoke(method.IsStatic ? null : receiver, args ?? new object[0]);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw new InvocationTargetException(e.InnerException);
            }
            if (result is bool b)
                return new Java.Lang.Boolean(b);
            return result as Java.Lang.Object;
        }
    }

    public class InvocationTargetException : ReflectiveOperationException
    {
        public InvocationTargetException(System.Exception cause) : base(cause.Message)
        {
            Cause = cause;
        }

        public System.Exception Cause { get; }
    }
}
