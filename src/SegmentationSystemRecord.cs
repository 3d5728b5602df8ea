/*
 * Holds the system-wide segmentation settings and results: maximum segment length, whether valves
 * are considered, the segment count, the critical study type and valve ids, and the array of
 * per-segment records. SegmentationResultReader caches one per opened file.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Support;

   public class SegmentationSystemRecord {
      double m_MaximumSegmentLength;

      bool m_ConsiderValves;

      int m_NumberOfSegments;

      SegmentationSegmentRecord[] m_SegmentationSegmentRecords;

      #region Constructors

      public SegmentationSystemRecord() { }

      #endregion


      #region Properties

      public double MaximumSegmentLength {
         get { return m_MaximumSegmentLength; }
         set { m_MaximumSegmentLength = value; }
      }

      public bool ConsiderValves {
         get { return m_ConsiderValves; }
         set { m_ConsiderValves = value; }
      }

      public int NumberOfSegments {
         get { return m_NumberOfSegments; }
         set { m_NumberOfSegments = value; }
      }

      /// <summary>
      /// Auto-properties, unlike the field-backed ones above; they start at their defaults, 0 and
      /// null.
      /// </summary>
      public int CriticalStudyType {
         get;
         set;
      }

      public HmIDCollection CriticalValveIDs {
         get;
         set;
      }

      public SegmentationSegmentRecord[] SegmentationSegmentRecords {
         get { return m_SegmentationSegmentRecords; }
         set { m_SegmentationSegmentRecords = value; }
      }
      #endregion

   }
}
