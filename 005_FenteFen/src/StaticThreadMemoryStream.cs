/*
 * Wraps one MemoryStream with a BinaryWriter and a BinaryReader built on that same stream, so both
 * share one buffer and one Position. After writing, a caller must move Position back before the
 * reader sees the data. Each instance owns its own stream, and disposing it closes all three.
 */
using System.IO;

namespace FenteFen
{
    /// <summary>
    /// Класс служит для предоставления потока, который является статическим потоком для каждого потока, использующего его.
    /// Например, если нужен thread-static (нестатический) MemoryStream для ряда операций, предоставить каждому потоку свой MemoryStream
    /// нестатически вместо static/global лок MemoryStream
    /// - Предоставляет поток и для писателя, и для читателя
    /// - (экстра) - предоставляет BinaryReader и BinaryWriter для указанного потока для лёгкого использования
    /// </summary>
    public class StaticThreadMemoryStream : System.IDisposable
    {
        /// <summary>
        /// Reader, writer and stream are set to null on Dispose.
        /// </summary>
        System.IO.MemoryStream m_stream;
        System.IO.BinaryWriter m_binaryWriter;
        System.IO.BinaryReader m_binaryReader;

        public StaticThreadMemoryStream()
        {
            m_stream = new System.IO.MemoryStream();
            m_binaryWriter = new System.IO.BinaryWriter(m_stream);
            m_binaryReader = new System.IO.BinaryReader(m_stream);
        }

        /// <summary>
        /// Runs Dispose if the owner never did. Because the fields are already null after an
        /// earlier Dispose, running it again here does nothing.
        /// </summary>
        ~StaticThreadMemoryStream()
        {
            Dispose();
        }

        /// <summary>
        /// Closes the reader, then the writer, then the stream, nulling each field. The null checks
        /// let repeated calls pass without touching closed objects.
        /// </summary>
        public void Dispose()
        {
            if (m_binaryReader != null)
            {
                m_binaryReader.Close();
                m_binaryReader = null;
            }
            if (m_binaryWriter != null)
            {
                m_binaryWriter.Close();
                m_binaryWriter = null;
            }
            if (m_stream != null)
            {
                m_stream.Close();
                m_stream = null;
            }
        }

        /// <summary>
        /// Returns null once Dispose has run, as do Writer and Reader.
        /// </summary>
        public MemoryStream Stream
        {
            get
            {
                return m_stream;
            }
        }

        public BinaryWriter Writer
        {
            get
            {
                return m_binaryWriter;
            }
        }

        public BinaryReader Reader
        {
            get
            {
                return m_binaryReader;
            }
        }
    }
}
