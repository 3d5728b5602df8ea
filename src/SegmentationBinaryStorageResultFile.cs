/*
 * Binds a file path to the binary storage file named for segmentation results, which
 * SegmentationResultReader.Open creates.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Storage;

   public class SegmentationBinaryStorageResultFile : BinaryStorageFileBase {
        #region Constructors

        public SegmentationBinaryStorageResultFile(string filename)
         : base("SegmentationResults", filename) { }

      #endregion
   }
}
