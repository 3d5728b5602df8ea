/*
 * Holds the stored results for one segment, mostly in pairs for the segment and for its outage
 * segment: counts, id collections for valves, pipes, nodes, closable nodes, pumps and pipes with
 * check valves, lengths, a fluid volume, a colour id, an isolation segment id and two arrays of
 * partial pipe records. Each count is its own field with its own setter, so nothing here keeps it
 * equal to the size of the matching collection. SegmentationResultReader reads these through
 * per-segment getters and sums the counts in its collection overloads.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using Syrofen.Support.Support;

   public class SegmentationSegmentRecord {
      int m_NumberOfIsolationValvesInSegment;

      HmIDCollection m_IsolationValvesInSegment;

      /// <summary>
      /// Separate from m_NumberOfPartialPipesInSegment, which is the count SegmentationResultReader
      /// reports for pipes.
      /// </summary>
      int m_NumberOfPipesInSegment;

      HmIDCollection m_PipesInSegment;

      int m_NumberOfNodesInSegment;

      int m_NumberOfOutageNodesInSegment;

      /// <summary>
      /// Pump data is kept only for the outage segment; there is no non-outage pump field.
      /// </summary>
      int m_NumberOfPumpsInOutageSegment;

      HmIDCollection m_PumpsInOutageSegment;

      HmIDCollection m_NodesInSegment;

      HmIDCollection m_OutageNodesInSegment;

      int m_NumberOfClosableNodesInSegment;

      int m_NumberOfClosableNodesInOutageSegment;

      HmIDCollection m_ClosableNodesInSegment;

      HmIDCollection m_ClosableNodesInOutageSegment;

      int m_NumberOfPipesWithCheckValvesInSegment;

      int m_NumberOfPipesWithCheckValvesInOutageSegment;

      HmIDCollection m_PipesWithCheckValvesInSegment;

      HmIDCollection m_PipesWithCheckValvesInOutageSegment;

      double m_LengthOfSegment;

      double m_LengthOfOutageSegment;

      double m_FluidVolumeOfSegment;

      /// <summary>
      /// An integer id only; nothing here maps it to an actual colour.
      /// </summary>
      int m_ColorIdOfSegment;

      int m_IsolationSegmentId;

      /// <summary>
      /// Regular and outage pipe records stay in separate arrays; GetPipeRecordsForSegment chooses
      /// one by its isOutage flag.
      /// </summary>
      SegmentationPartialPipeRecord[] m_PartialPipeRecords;

      SegmentationPartialPipeRecord[] m_OutagePartialPipeRecords;

      int m_NumberOfPartialPipesInSegment;

      int m_NumberOfOutagePartialPipesInSegment;

      #region Constructors

      /// <summary>
      /// Every field starts at its default, numbers at zero and collections and arrays at null,
      /// until a reader sets them.
      /// </summary>
      public SegmentationSegmentRecord() { }

      #endregion


      #region Properties

      public int NumberOfIsolationValvesInSegment {
         get { return m_NumberOfIsolationValvesInSegment; }
         set { m_NumberOfIsolationValvesInSegment = value; }
      }

      public HmIDCollection IsolationValvesInSegment {
         get { return m_IsolationValvesInSegment; }
         set { m_IsolationValvesInSegment = value; }
      }

      public int NumberOfPipesInSegment {
         get { return m_NumberOfPipesInSegment; }
         set { m_NumberOfPipesInSegment = value; }
      }

      /// <summary>
      /// Exposed through SegmentationResultReader.GetNumberOfPipesInSegment and summed by its
      /// collection overload.
      /// </summary>
      public int NumberOfPartialPipesInSegment {
         get { return m_NumberOfPartialPipesInSegment; }
         set { m_NumberOfPartialPipesInSegment = value; }
      }

      /// <summary>
      /// Exposed through GetNumberOfOutagePipesInSegment.
      /// </summary>
      public int NumberOfOutagePartialPipesInSegment {
         get { return m_NumberOfOutagePartialPipesInSegment; }
         set { m_NumberOfOutagePartialPipesInSegment = value; }
      }



      public HmIDCollection PipesInSegment {
         get { return m_PipesInSegment; }
         set { m_PipesInSegment = value; }
      }

      public int NumberOfNodesInSegment {
         get { return m_NumberOfNodesInSegment; }
         set { m_NumberOfNodesInSegment = value; }
      }

      public int NumberOfOutageNodesInSegment {
         get { return m_NumberOfOutageNodesInSegment; }
         set { m_NumberOfOutageNodesInSegment = value; }
      }

      public HmIDCollection NodesInSegment {
         get { return m_NodesInSegment; }
         set { m_NodesInSegment = value; }
      }

      public HmIDCollection OutageNodesInSegment {
         get { return m_OutageNodesInSegment; }
         set { m_OutageNodesInSegment = value; }
      }

      public int NumberOfClosableNodesInSegment {
         get { return m_NumberOfClosableNodesInSegment; }
         set { m_NumberOfClosableNodesInSegment = value; }
      }

      public int NumberOfClosableNodesInOutageSegment {
         get { return m_NumberOfClosableNodesInOutageSegment; }
         set { m_NumberOfClosableNodesInOutageSegment = value; }
      }

      /// <summary>
      /// Paired with PumpsInOutageSegment below; only the count is read by
      /// SegmentationResultReader.
      /// </summary>
      public int NumberOfPumpsInOutageSegment {
         get { return m_NumberOfPumpsInOutageSegment; }
         set { m_NumberOfPumpsInOutageSegment = value; }
      }

      public HmIDCollection PumpsInOutageSegment {
         get { return m_PumpsInOutageSegment; }
         set { m_PumpsInOutageSegment = value; }
      }

      public HmIDCollection ClosableNodesInSegment {
         get { return m_ClosableNodesInSegment; }
         set { m_ClosableNodesInSegment = value; }
      }

      public HmIDCollection ClosableNodesInOutageSegment {
         get { return m_ClosableNodesInOutageSegment; }
         set { m_ClosableNodesInOutageSegment = value; }
      }





      /// <summary>
      /// Check-valve pipes are tracked both for the segment and for its outage segment, each as a
      /// count plus an id collection.
      /// </summary>
      public int NumberOfPipesWithCheckValvesInOutageSegment {
         get { return m_NumberOfPipesWithCheckValvesInOutageSegment; }
         set { m_NumberOfPipesWithCheckValvesInOutageSegment = value; }
      }

      public HmIDCollection PipesWithCheckValvesInOutageSegment {
         get { return m_PipesWithCheckValvesInOutageSegment; }
         set { m_PipesWithCheckValvesInOutageSegment = value; }
      }

      public int NumberOfPipesWithCheckValvesInSegment {
         get { return m_NumberOfPipesWithCheckValvesInSegment; }
         set { m_NumberOfPipesWithCheckValvesInSegment = value; }
      }

      public HmIDCollection PipesWithCheckValvesInSegment {
         get { return m_PipesWithCheckValvesInSegment; }
         set { m_PipesWithCheckValvesInSegment = value; }
      }

      public double LengthOfSegment {
         get { return m_LengthOfSegment; }
         set { m_LengthOfSegment = value; }
      }

      /// <summary>
      /// Outage length is kept apart from LengthOfSegment; the reader has a getter for each.
      /// </summary>
      public double LengthOfOutageSegment {
         get { return m_LengthOfOutageSegment; }
         set { m_LengthOfOutageSegment = value; }
      }

      /// <summary>
      /// Only the non-outage segment has a fluid volume field.
      /// </summary>
      public double FluidVolumeOfSegment {
         get { return m_FluidVolumeOfSegment; }
         set { m_FluidVolumeOfSegment = value; }
      }

      public int ColorIdOfSegment {
         get { return m_ColorIdOfSegment; }
         set { m_ColorIdOfSegment = value; }
      }

      /// <summary>
      /// Read by GetIsolationSegmentId as a plain int; no lookup of that segment happens here.
      /// </summary>
      public int IsolationSegmentId {
         get { return m_IsolationSegmentId; }
         set { m_IsolationSegmentId = value; }
      }

      /// <summary>
      /// Null until set; GetPipeRecordsForSegment hands that null straight to its caller.
      /// </summary>
      public SegmentationPartialPipeRecord[] PartialPipeRecords {
         get { return m_PartialPipeRecords; }
         set { m_PartialPipeRecords = value; }
      }

      public SegmentationPartialPipeRecord[] OutagePartialPipeRecords {
         get { return m_OutagePartialPipeRecords; }
         set { m_OutagePartialPipeRecords = value; }
      }

      #endregion

   }
}
