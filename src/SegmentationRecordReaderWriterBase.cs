/*
 * Base for segmentation storage reader-writers. It keeps a domain element id apart from the
 * storage id and always reports lazy reads.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Storage;

   public abstract class SegmentationRecordReaderWriterBase : StorageReaderWriter {
      int m_domainElementId = -1;

      #region Constructors

      /// <summary>
      /// Both ids end up equal to aintId, since GetStorageElementId returns its argument unchanged;
      /// m_intId is assigned again after the base constructor runs.
      /// </summary>
      public SegmentationRecordReaderWriterBase(int aintId)
         : base(aintId) {
         m_domainElementId = aintId;
         m_intId = GetStorageElementId(aintId);
      }

      /// <summary>
      /// With a storage manager there is no domain element, so the id stays -1 and the storage id
      /// is the subclass's StorageElementType cast to int.
      /// </summary>
      public SegmentationRecordReaderWriterBase(IStorageManager storageManager)
         : base(storageManager) {
         m_domainElementId = -1;
         m_intId = (int)this.StorageElementType;
      }
      #endregion


      #region Overridden Methods

      public override bool LazyRead {
         get { return true; }
      }
      #endregion

      #region Methods

      protected int GetStorageElementId(int elementId) {
         return elementId;
      }
      #endregion

      #region Properties

      protected int DomainElementId {
         get { return m_domainElementId; }
      }

      protected abstract SegmentationStorageElementType StorageElementType {
         get;
      }

      #endregion
   }
}
