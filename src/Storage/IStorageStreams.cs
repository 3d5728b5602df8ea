namespace Syrofen.Support.Storage {
   /// <summary>
   /// A stream a reader/writer reads its record from; the binary form below is the one in use.
   /// </summary>
   public interface IStorageReadStream {
   }

   /// <summary>
   /// A stream a reader/writer writes its record to.
   /// </summary>
   public interface IStorageWriteStream {
   }

   /// <summary>
   /// Reads values back in the order they were written.
   /// </summary>
   public interface IStorageBinaryReadStream : IStorageReadStream {
      int ReadInt();

      double ReadDouble();

      bool ReadBoolean();
   }

   public interface IStorageBinaryWriteStream : IStorageWriteStream {
      void Write(int aintValue);

      void Write(double adblValue);

      void Write(bool abolValue);
   }
}
