/*
 * Holds one pipe's entry in a segment result: the pipe id, the node or valve id at each end, a
 * partial flag, a contributing length and a check-valve flag. Each value is a plain field behind a
 * getter and setter.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   public class SegmentationPartialPipeRecord {
      int m_PipeId;

      int m_StartNodeOrValveId;

      int m_StopNodeOrValveId;

      bool m_IsPartial;


      double m_contributingPipeLength;

      bool m_hasCheckValve;



      #region Constructors

      public SegmentationPartialPipeRecord() { }
      #endregion

      #region Properties

      public int PipeId {
         get { return m_PipeId; }
         set { m_PipeId = value; }
      }

      public int StartNodeOrValveId {
         get { return m_StartNodeOrValveId; }
         set { m_StartNodeOrValveId = value; }
      }

      public int StopNodeOrValveId {
         get { return m_StopNodeOrValveId; }
         set { m_StopNodeOrValveId = value; }
      }

      public bool IsPartial {
         get { return m_IsPartial; }
         set { m_IsPartial = value; }
      }

      /// <summary>
      /// Stored as given; nothing here checks it against the pipe's full length or against
      /// IsPartial.
      /// </summary>
      public double ContributingPipeLength {
         get { return m_contributingPipeLength; }
         set { m_contributingPipeLength = value; }
      }


      public bool HasCheckValve {
         get { return m_hasCheckValve; }
         set { m_hasCheckValve = value; }
      }

      #endregion
   }
}
