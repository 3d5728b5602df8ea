/*
 * Binds a file path to binary storage under the fixed storage name used for outage segmentation
 * results.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Storage;

   public class OutageSegmentationBinaryStorageResultFile : BinaryStorageFileBase {
        #region Constructors

        public OutageSegmentationBinaryStorageResultFile(string filename)
         : base("OutageSegmentationResults", filename) {
      }

      #endregion
   }
}
