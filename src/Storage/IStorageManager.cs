namespace Syrofen.Support.Storage {
   /// <summary>
   /// Reads and writes the records of reader/writers registered with it, over one storage file.
   /// </summary>
   public interface IStorageManager {
      void Register(StorageReaderWriter areaderWriter);

      void Read(StorageReaderWriter areaderWriter);

      void Write(StorageReaderWriter areaderWriter);

      void Close();
   }
}
