namespace Syrofen.Support.Storage {
   using System.IO;

   /// <summary>
   /// The binary stream over a storage file: a reader/writer's values go to and come from the file
   /// as they are, with no field names or counts of their own.
   /// </summary>
   public class BinaryStorageStream : IStorageBinaryReadStream, IStorageBinaryWriteStream {
      BinaryReader m_reader;
      BinaryWriter m_writer;

      #region Constructors

      public BinaryStorageStream(BinaryReader areader) {
         m_reader = areader;
      }

      public BinaryStorageStream(BinaryWriter awriter) {
         m_writer = awriter;
      }

      #endregion

      #region Methods

      public int ReadInt() {
         return m_reader.ReadInt32();
      }

      public double ReadDouble() {
         return m_reader.ReadDouble();
      }

      public bool ReadBoolean() {
         return m_reader.ReadBoolean();
      }

      public void Write(int aintValue) {
         m_writer.Write(aintValue);
      }

      public void Write(double adblValue) {
         m_writer.Write(adblValue);
      }

      public void Write(bool abolValue) {
         m_writer.Write(abolValue);
      }

      #endregion
   }
}
