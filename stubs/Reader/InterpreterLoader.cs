// Part of the stand-in for a card reader (a device): the loader of the SAM's interpreter. The phone
// loads an assembly with LoaderOpen (its name), LoaderWrite (the image, in order) and LoaderClose
// (signature, whether to run it, its application domain); each is acknowledged. The image starts
// with the assembly's hive code (4 bytes) and version (16 bytes); on close the assembly joins the
// resident ones (replacing one with the same hive code). GlobalDelete removes them all.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaroFen;
using QuaroFen.Asn1.Messaging.Artemis;

namespace Reader
{
    internal class InterpreterLoader
    {
        private const int ImageHeaderLength = 20;

        private readonly InterpreterSettings m_interpreter;
        private string m_name;
        private List<byte> m_image;

        public InterpreterLoader(InterpreterSettings interpreter)
        {
            m_interpreter = interpreter;
        }

        /// <summary>The answer to a loader command, or null when the command is not one.</summary>
        public Payload Answer(InterpreterCommand command)
        {
            if (command.isLoaderOpenSelected())
            {
                m_name = Encoding.UTF8.GetString(command.LoaderOpen);
                m_image = new List<byte>();
                return Acknowledge();
            }
            if (command.isLoaderWriteSelected())
            {
                if (m_image == null)
                    return ReaderNodes.Error(ErrorCode.EnumType.INTERPRETER_ERROR);
                m_image.AddRange(command.LoaderWrite);
                return Acknowledge();
            }
            if (command.isLoaderCloseSelected())
            {
                if (m_image == null || m_image.Count < ImageHeaderLength)
                    return ReaderNodes.Error(ErrorCode.EnumType.INTERPRETER_ERROR);
                var image = m_image.ToArray();
                var assembly = new AssemblySettings
                {
                    Name = m_name,
                    HiveCode = Util.GetUInt32(image, 0),
                    Version = Util.ByteArrayToHexString(image, 4, 16),
                    Size = image.Length
                };
                m_image = null;
                var allocated = m_interpreter.Assemblies.Where(a => a.HiveCode != assembly.HiveCode).Sum(a => a.Size);
                if (allocated + assembly.Size > m_interpreter.TotalMemory || m_interpreter.Assemblies.Count(a => a.HiveCode != assembly.HiveCode) >= m_interpreter.TotalSlots)
                    return ReaderNodes.Error(ErrorCode.EnumType.INTERPRETER_ERROR);
                m_interpreter.Assemblies.RemoveAll(a => a.HiveCode == assembly.HiveCode);
                m_interpreter.Assemblies.Add(assembly);
                return Acknowledge();
            }
            if (command.isGlobalDeleteSelected())
            {
                m_interpreter.Assemblies.Clear();
                m_image = null;
                return Acknowledge();
            }
            return null;
        }

        private static Payload Acknowledge()
        {
            var response = new SamResponse2();
            response.ResponseAcknowledge = new NoArgument();
            var answer = new Response();
            answer.SamResponse2 = response;
            var payload = new Payload();
            payload.Response = answer;
            return payload;
        }
    }
}
