namespace Syrofen.Support.Storage {
   /// <summary>
   /// Reads and writes one record of a storage file, stored under the id in m_intId.
   /// </summary>
   public abstract class StorageReaderWriter {
      protected int m_intId;

      #region Constructors

      protected StorageReaderWriter(int aintId) {
         m_intId = aintId;
      }

      protected StorageReaderWriter(IStorageManager astorageManager) {
         StorageManager = astorageManager;
      }

      #endregion

      #region Methods

      /// <summary>
      /// aiVersion is the version the record was written with.
      /// </summary>
      public abstract void Read(IStorageReadStream astream, int aiVersion);

      public abstract void Write(IStorageWriteStream astream);

      #endregion

      #region Properties

      public int StorageId {
         get { return m_intId; }
      }

      public IStorageManager StorageManager {
         get;
         set;
      }

      /// <summary>
      /// When true the record is read only when the manager's Read is called, not on Register.
      /// </summary>
      public virtual bool LazyRead {
         get { return false; }
      }

      /// <summary>
      /// The version Write writes, stored with the record.
      /// </summary>
      public abstract int Version {
         get;
      }

      #endregion
   }
}
