namespace Syrofen.Support.Storage {
   /// <summary>
   /// A file of records, each stored under an int id with the version it was written with.
   /// </summary>
   public interface IStorageFile {
      /// <summary>
      /// Opens an existing file; one of another kind is refused with an exception.
      /// </summary>
      void OpenRead();

      /// <summary>
      /// Creates the file, or empties one already there.
      /// </summary>
      void OpenWrite();

      /// <summary>
      /// Positions the read stream at the record stored under aintId.
      /// </summary>
      IStorageReadStream FindRecord(int aintId, out int aintVersion);

      /// <summary>
      /// Starts a record; what is written to the stream until EndRecord is its content.
      /// </summary>
      IStorageWriteStream BeginRecord(int aintId, int aintVersion);

      void EndRecord();

      void Close();

      bool IsOpenForRead {
         get;
      }
   }
}
