/*
 * Reads and writes the segmentation system record for outage results. Both segment-record
 * overrides hand straight to the base class, so segment records keep the base layout, and the
 * constructors add nothing to the base ones.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Storage;

   public class OutageSegmentationSystemRecordReaderWriter : SegmentationSystemRecordReaderWriter {
      public OutageSegmentationSystemRecordReaderWriter() {
      }

      public OutageSegmentationSystemRecordReaderWriter(SegmentationSystemRecord asystemRecord)
         : base(asystemRecord) {
      }

      public OutageSegmentationSystemRecordReaderWriter(IStorageManager storageManager)
         : base(storageManager) {
      }

      protected override void WriteSegmentRecord(IStorageBinaryWriteStream aBinaryWriteStream, SegmentationSegmentRecord segmentationSegmentRecord) {
         base.WriteSegmentRecord(aBinaryWriteStream, segmentationSegmentRecord);
      }

      /// <summary>
      /// The version read from the stream is forwarded unchanged for the base method to act on.
      /// </summary>
      protected override SegmentationSegmentRecord ReadSegmentRecord(IStorageBinaryReadStream aBinaryReadStream, int aiVersion) {
         return base.ReadSegmentRecord(aBinaryReadStream, aiVersion);
      }
   }
}
