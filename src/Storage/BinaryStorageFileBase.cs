namespace Syrofen.Support.Storage {
   using System.Collections.Generic;
   using System.IO;

   /// <summary>
   /// A storage file on disk. It begins with its name, which tells one kind of file from another,
   /// and the records follow one after another, each as its id, its version, the length of its
   /// content in bytes, and the content.
   /// </summary>
   public abstract class BinaryStorageFileBase : IStorageFile {
      string m_name;
      string m_filename;
      FileStream m_fileStream;
      BinaryReader m_reader;
      BinaryWriter m_writer;
      BinaryStorageStream m_stream;

      /// <summary>
      /// Read: where each record's version stands, by record id.
      /// </summary>
      Dictionary<int, long> m_recordPositions;

      /// <summary>
      /// Write: where the content of the record being written starts.
      /// </summary>
      long m_recordStart;

      #region Constructors

      protected BinaryStorageFileBase(string aname, string afilename) {
         m_name = aname;
         m_filename = afilename;
      }

      #endregion

      #region IStorageFile Members

      public void OpenRead() {
         m_fileStream = File.OpenRead(m_filename);
         m_reader = new BinaryReader(m_fileStream);
         m_stream = new BinaryStorageStream(m_reader);
         string name = m_reader.ReadString();
         if (name != m_name) {
            Close();
            throw new InvalidDataException(m_filename + " is a " + name + " file, not a " + m_name + " file.");
         }
         m_recordPositions = new Dictionary<int, long>();
         while (m_fileStream.Position < m_fileStream.Length) {
            int id = m_reader.ReadInt32();
            m_recordPositions[id] = m_fileStream.Position;
            m_reader.ReadInt32();
            int length = m_reader.ReadInt32();
            m_fileStream.Position += length;
         }
      }

      public void OpenWrite() {
         m_fileStream = File.Create(m_filename);
         m_writer = new BinaryWriter(m_fileStream);
         m_stream = new BinaryStorageStream(m_writer);
         m_writer.Write(m_name);
      }

      public IStorageReadStream FindRecord(int aintId, out int aintVersion) {
         m_fileStream.Position = m_recordPositions[aintId];
         aintVersion = m_reader.ReadInt32();
         m_reader.ReadInt32();
         return m_stream;
      }

      public IStorageWriteStream BeginRecord(int aintId, int aintVersion) {
         m_writer.Write(aintId);
         m_writer.Write(aintVersion);
         m_writer.Write(0);
         m_recordStart = m_fileStream.Position;
         return m_stream;
      }

      /// <summary>
      /// Goes back to the record's length, written as 0 by BeginRecord, and puts the real one there.
      /// </summary>
      public void EndRecord() {
         long end = m_fileStream.Position;
         m_fileStream.Position = m_recordStart - sizeof(int);
         m_writer.Write((int)(end - m_recordStart));
         m_fileStream.Position = end;
      }

      public void Close() {
         if (m_fileStream != null) {
            m_fileStream.Dispose();
         }
         m_fileStream = null;
         m_reader = null;
         m_writer = null;
         m_stream = null;
      }

      public bool IsOpenForRead {
         get { return m_reader != null; }
      }

      #endregion
   }
}
