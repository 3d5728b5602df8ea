namespace Syrofen.Support.Storage {
   /// <summary>
   /// Stores each reader/writer's record under its storage id, in a file the caller has opened.
   /// </summary>
   public class StorageManagerBase : IStorageManager {
      IStorageFile m_storageFile;

      #region Constructors

      public StorageManagerBase(IStorageFile astorageFile) {
         m_storageFile = astorageFile;
      }

      #endregion

      #region IStorageManager Members

      /// <summary>
      /// A reader/writer that is not lazy is read at once from a file opened for reading; a lazy
      /// one waits for Read.
      /// </summary>
      public void Register(StorageReaderWriter areaderWriter) {
         areaderWriter.StorageManager = this;
         if (!areaderWriter.LazyRead && m_storageFile.IsOpenForRead) {
            Read(areaderWriter);
         }
      }

      /// <summary>
      /// Hands the reader/writer the version its record was written with, not its own Version.
      /// </summary>
      public void Read(StorageReaderWriter areaderWriter) {
         int version;
         IStorageReadStream stream = m_storageFile.FindRecord(areaderWriter.StorageId, out version);
         areaderWriter.Read(stream, version);
      }

      public void Write(StorageReaderWriter areaderWriter) {
         areaderWriter.Write(m_storageFile.BeginRecord(areaderWriter.StorageId, areaderWriter.Version));
         m_storageFile.EndRecord();
      }

      public void Close() {
         m_storageFile.Close();
      }

      #endregion
   }
}
