/*
 * Runs the Artemis reader's serial framing against a scripted device on a pseudo terminal. The
 * constructor opens the master side through libc. Port() opens the slave in raw mode and builds an
 * already open SerialPort around it by writing Mono's private SerialPort fields. Answer starts a
 * thread that reads one framed command from the master, hands it to a callback and writes a fixed
 * reply. Each test starts that thread, calls ArtemisHWReader.Transmit, then joins the thread
 * before checking what was sent and received.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;
using System.Threading;
using QuaroFen.Smartcard.Reader.Artemis;
using Xunit;

namespace QuaroFen.Tests.SmartcardReaderArtemis
{
    /// <summary>
    /// The reader's serial frames (2-byte length, data, CRC16) over a pseudo terminal: the test
    /// plays the reader on the master side, ArtemisHWReader opens the slave as its port.
    /// </summary>
    public class SerialFramingTests : IDisposable
    {
        /// <summary>
        /// Descriptor of the master side. xUnit builds a new instance, and so a new pseudo
        /// terminal, for each test, and Dispose closes it.
        /// </summary>
        private readonly int m_master;
        private readonly string m_portName;

        public SerialFramingTests()
        {
            // posix_openpt, grantpt and unlockpt must run in this order before the slave can be
            // opened. O_NOCTTY keeps the terminal from becoming the process's controlling
            // terminal.
            m_master = posix_openpt(O_RDWR | O_NOCTTY);
            Assert.True(m_master >= 0 && grantpt(m_master) == 0 && unlockpt(m_master) == 0);
            // ptsname gives the slave's device path. PtrToStringAnsi copies it into a managed
            // string used as the port name and opened in Port().
            m_portName = Marshal.PtrToStringAnsi(ptsname(m_master));
        }

        public void Dispose()
        {
            close(m_master);
        }

        [Fact]
        public void CommandGoesOutFramedWithCrcAndReplyPayloadComesBack()
        {
            byte[] request = null;
            // The reply is a whole frame: length 0004, four data bytes, then two CRC bytes.
            Thread device = Answer(Util.HexStringToByteArray("0004A00205002D44"), r => request = r);

            using (var reader = new ArtemisHWReader(Port(), false))
            {
                string output;
                reader.Transmit("022802000000AABB", out output);
                // The callback stores the request before the reply is written, and Join makes sure
                // the thread has finished before request is checked.
                device.Join();

                // length 0008, the 8 message bytes, CRC16 over length and data (high byte first)
                Assert.Equal("0008022802000000AABB4B98", Util.ByteArrayToHexString(request));
                // Only the data between the length and the CRC comes back, as hex.
                Assert.Equal("A0020500", output);
            }
        }

        [Fact]
        public void ReplyWithWrongCrcIsRejected()
        {
            // The same reply with the last CRC byte changed from 44 to 45.
            Thread device = Answer(Util.HexStringToByteArray("0004A00205002D45"), r => { });

            using (var reader = new ArtemisHWReader(Port(), false))
            {
                string output;
                var ex = Assert.Throws<ArtemisReaderException>(() => reader.Transmit("022802000000AABB", out output));
                device.Join();

                // Instead of returning data, Transmit throws an exception whose Status names the
                // CRC failure.
                Assert.Equal(ArtemisReaderStatus.InvalidCRC, ex.Status);
            }
        }

        /// <summary>
        /// A serial port on the pseudo terminal, already open. Mono's SerialPort.Open sets the
        /// DTR line, which a pseudo terminal does not have, so the port's stream is put together
        /// here: the slave is opened in raw mode and handed to Mono's serial stream.
        /// </summary>
        private SerialPort Port()
        {
            int fd = open(m_portName, O_RDWR | O_NOCTTY);
            Assert.True(fd >= 0);
            // Opaque buffer for the native struct termios, larger than the structure so tcgetattr
            // cannot write past its end. Only libc reads or changes its contents.
            byte[] termios = new byte[256];
            Assert.Equal(0, tcgetattr(fd, termios));
            // cfmakeraw turns off echo, line buffering and CR/NL translation, so frame bytes such
            // as 0A or 0D pass through unchanged. Action 0 for tcsetattr applies the change at
            // once.
            cfmakeraw(termios);
            Assert.Equal(0, tcsetattr(fd, 0, termios));

            var port = new SerialPort(m_portName, 9600, Parity.None, 8, StopBits.One);
            port.ReadTimeout = 2000;
            Type streamType = typeof(SerialPort).Assembly.GetType("System.IO.Ports.SerialPortStream");
            // GetUninitializedObject creates the internal stream type without running its
            // constructor. The SetField calls below supply its descriptor and timeouts.
            object stream = FormatterServices.GetUninitializedObject(streamType);
            SetField(stream, "fd", fd);
            SetField(stream, "read_timeout", 2000);
            SetField(stream, "write_timeout", 2000);
            SetField(port, "stream", stream);
            // Setting is_open makes the port count as open without Open ever being called.
            SetField(port, "is_open", true);
            return port;
        }

        /// <summary>
        /// Writes a private instance field by name. If the name is missing, GetField returns null
        /// and SetValue then throws NullReferenceException, which fails the test.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// Reads one framed command from the master side, hands it over, then writes the reply.
        /// </summary>
        private Thread Answer(byte[] reply, Action<byte[]> received)
        {
            var thread = new Thread(() =>
            {
                byte[] header = ReadExactly(2);
                // The two header bytes give the data length, high byte first, and two more bytes
                // follow for the CRC. For 00 08 it reads 10 more bytes, giving a 12-byte frame.
                byte[] rest = ReadExactly(((header[0] << 8) | header[1]) + 2);
                byte[] frame = new byte[header.Length + rest.Length];
                header.CopyTo(frame, 0);
                rest.CopyTo(frame, header.Length);
                // The callback runs before the reply is written, so whatever it stores is in place
                // before Transmit can return.
                received(frame);
                write(m_master, reply, (IntPtr)reply.Length);
            });
            // As a background thread, it cannot keep the test process alive if a read on the
            // master blocks for good.
            thread.IsBackground = true;
            thread.Start();
            return thread;
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            int done = 0;
            // A read on the master may return fewer bytes than asked, so the loop keeps reading
            // into a fresh chunk until the count is reached.
            while (done < count)
            {
                byte[] chunk = new byte[count - done];
                int n = read(m_master, chunk, (IntPtr)chunk.Length);
                // A result of 0 or -1 means the other side is gone. The loop ends with an
                // exception instead of spinning.
                if (n <= 0)
                    throw new InvalidOperationException("pseudo terminal closed");
                Array.Copy(chunk, 0, buffer, done, n);
                done += n;
            }
            return buffer;
        }

        /// <summary>
        /// Flag values as Linux's libc defines them, passed as they are to posix_openpt and open.
        /// </summary>
        private const int O_RDWR = 0x2;
        private const int O_NOCTTY = 0x100;

        /// <summary>
        /// IntPtr carries the size_t count arguments at the native pointer width.
        /// </summary>
        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc")] private static extern int read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int action, byte[] termios);
    }
}
