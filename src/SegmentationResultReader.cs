/*
 * Opens a segmentation results file and answers queries about the whole system and about single
 * segments. Open builds the file, a storage manager over it and a system record reader-writer
 * registered with that manager, and every query goes through that reader-writer, so Open has to
 * run first. System values come from one cached system record, while segment values are fetched by
 * id on each call. The overloads taking a collection of ids sum or concatenate the per-segment
 * results and return them as a one-entry dictionary under key 0.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader {
   using System.Collections;
   using Syrofen.Support.Storage;
   using Syrofen.Support.Support;

   public class SegmentationResultReader {
      string m_filename;
      IStorageManager m_storageManager;
      IStorageFile m_segmentationResultFile;
      /// <summary>
      /// Created in Open on the current manager; both private getters go through it.
      /// </summary>
      SegmentationSystemRecordReaderWriter m_systemRecordReaderWriter;
      /// <summary>
      /// Cache filled by GetSystemRecord and reset to null by Open.
      /// </summary>
      SegmentationSystemRecord m_SegmentationSystemRecord;


      #region Constructors

      public SegmentationResultReader() { }

      /// <summary>
      /// Only stores the name; nothing is opened here, and Open overwrites it with its own
      /// argument.
      /// </summary>
      public SegmentationResultReader(string filename) {
         m_filename = filename;
      }

      #endregion

      #region Methods

      public void Open(string filename) {
         // On a reopen the previous manager is closed first; on the first Open it is still null
         // and this is skipped.
         if (m_storageManager != null) {
            m_storageManager.Close();
         }
         // Clearing the cache here keeps system values read from the previous file from being
         // returned for the new one.
         m_SegmentationSystemRecord = null;
         m_filename = filename;
         m_segmentationResultFile = new SegmentationBinaryStorageResultFile(m_filename);
         // The file is opened for reading before the storage manager is built over it.
         m_segmentationResultFile.OpenRead();
         m_storageManager = new StorageManagerBase(m_segmentationResultFile);
         // The reader-writer is built on the same manager it is registered with on the next line.
         m_systemRecordReaderWriter = new SegmentationSystemRecordReaderWriter(m_storageManager);
         m_storageManager.Register(m_systemRecordReaderWriter);
      }

      /// <summary>
      /// Needs a prior Open, since the manager is only created there; the cached system record is
      /// left as it is.
      /// </summary>
      public void Close() {
         m_storageManager.Close();
      }

      /// <summary>
      /// Like the other system getters, this triggers the one-time read of the system record on
      /// first use.
      /// </summary>
      public int GetStudyType() {
         return GetSystemRecord().CriticalStudyType;
      }

      public HmIDCollection GetCriticalValveIDs() {
         return GetSystemRecord().CriticalValveIDs;
      }

      public double GetMaximumSegmentLength() {
         return GetSystemRecord().MaximumSegmentLength;
      }


      public bool GetConsiderValves() {
         return GetSystemRecord().ConsiderValves;
      }

      /// <summary>
      /// The int count from the system record is returned widened to double.
      /// </summary>
      public double GetNumberOfSegments() {
         return GetSystemRecord().NumberOfSegments;
      }

      public HmIDCollection GetClosableNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).ClosableNodesInSegment;
      }

      public HmIDCollection GetClosableNodesInOutageSegment(int segmentId) {
         return GetSegmentRecord(segmentId).ClosableNodesInOutageSegment;
      }

      /// <summary>
      /// Runs a count pass first, then reads every segment record again to append its closable
      /// nodes in the order the ids enumerate. For ids {3, 7} holding 2 and 4 closable nodes, the
      /// count is 6 and the list under key 0 holds segment 3's two nodes followed by segment 7's
      /// four.
      /// </summary>
      public IDictionary GetClosableNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         IDictionary closableNodesInSegment = new Hashtable(1);
         int numberOfClosableNodes = 0;
         IDictionaryEnumerator dictEnumerator = GetNumberOfClosableNodesInSegment(segmentIds).GetEnumerator();
         // The count dictionary always holds exactly one entry, key 0, so a single MoveNext
         // reaches the summed total.
         dictEnumerator.MoveNext();
         numberOfClosableNodes = (int)dictEnumerator.Value;
         HmIDCollection closableNodes = new HmIDCollection(numberOfClosableNodes);
         while (e.MoveNext()) {
            closableNodes.AddRange(GetClosableNodesInSegment(e.Current));
         }
         closableNodesInSegment.Add(0, closableNodes);
         return closableNodesInSegment;
      }

      public int GetColorIdOfSegment(int segmentId) {
         return GetSegmentRecord(segmentId).ColorIdOfSegment;
      }

      public int GetIsolationSegmentId(int segmentId) {
         return GetSegmentRecord(segmentId).IsolationSegmentId;
      }

      public double GetFluidVolumeOfSegment(int segmentId) {
         return GetSegmentRecord(segmentId).FluidVolumeOfSegment;
      }

      public HmIDCollection GetIsolationValvesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).IsolationValvesInSegment;
      }

      /// <summary>
      /// Same two passes as the closable-node overload, concatenating each segment's isolation
      /// valves under key 0.
      /// </summary>
      public IDictionary GetIsolationValvesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         IDictionary isolationValvesInSegment = new Hashtable(1);
         int numberOfIsolationValves = 0;
         IDictionaryEnumerator dictEnumerator = GetNumberOfIsolationValvesInSegment(segmentIds).GetEnumerator();
         dictEnumerator.MoveNext();
         numberOfIsolationValves = (int)dictEnumerator.Value;
         HmIDCollection isolationValves = new HmIDCollection(numberOfIsolationValves);
         while (e.MoveNext()) {
            isolationValves.AddRange(GetIsolationValvesInSegment(e.Current));
         }
         isolationValvesInSegment.Add(0, isolationValves);
         return isolationValvesInSegment;
      }

      public double GetLengthOfSegment(int segmentId) {
         return GetSegmentRecord(segmentId).LengthOfSegment;
      }

      public double GetLengthOfOutageSegment(int segmentId) {
         return GetSegmentRecord(segmentId).LengthOfOutageSegment;
      }

      public HmIDCollection GetNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NodesInSegment;
      }

      public HmIDCollection GetOutageNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).OutageNodesInSegment;
      }

      /// <summary>
      /// Same pattern for all nodes: sum the counts, then append each segment's node collection
      /// under key 0.
      /// </summary>
      public IDictionary GetNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         IDictionary nodesInSegment = new Hashtable(1);
         int numberOfNodes = 0;
         IDictionaryEnumerator dictEnumerator = GetNumberOfNodesInSegment(segmentIds).GetEnumerator();
         dictEnumerator.MoveNext();
         numberOfNodes = (int)dictEnumerator.Value;
         HmIDCollection nodes = new HmIDCollection(numberOfNodes);
         while (e.MoveNext()) {
            nodes.AddRange(GetNodesInSegment(e.Current));
         }
         nodesInSegment.Add(0, nodes);
         return nodesInSegment;
      }

      /// <summary>
      /// Same pattern using the outage node counts and outage node collections.
      /// </summary>
      public IDictionary GetOutageNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         IDictionary outageNodesInSegment = new Hashtable(1);
         int numberOfOutageNodes = 0;
         IDictionaryEnumerator dictEnumerator = GetNumberOfOutageNodesInSegment(segmentIds).GetEnumerator();
         dictEnumerator.MoveNext();
         numberOfOutageNodes = (int)dictEnumerator.Value;
         HmIDCollection outageNodes = new HmIDCollection(numberOfOutageNodes);
         while (e.MoveNext()) {
            outageNodes.AddRange(GetOutageNodesInSegment(e.Current));
         }
         outageNodesInSegment.Add(0, outageNodes);
         return outageNodesInSegment;
      }

      public int GetNumberOfClosableNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfClosableNodesInSegment;
      }

      public int GetNumberOfClosableNodesInOutageSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfClosableNodesInOutageSegment;
      }

      /// <summary>
      /// Adds each segment's count into one total stored under key 0; an empty id collection still
      /// yields one entry with value 0. Ids {3, 7} with counts 2 and 4 give {0: 6}.
      /// </summary>
      public IDictionary GetNumberOfClosableNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         int numberOfClosableNodes = 0;
         IDictionary dict = new Hashtable(1);
         while (e.MoveNext()) {
            numberOfClosableNodes += GetNumberOfClosableNodesInSegment(e.Current);
         }
         dict.Add(0, numberOfClosableNodes);
         return dict;
      }

      public int GetNumberOfIsolationValvesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfIsolationValvesInSegment;
      }

      /// <summary>
      /// Same summing as the closable-node count, over isolation valve counts.
      /// </summary>
      public IDictionary GetNumberOfIsolationValvesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         int numberOfIsolationValves = 0;
         IDictionary dict = new Hashtable(1);
         while (e.MoveNext()) {
            numberOfIsolationValves += GetNumberOfIsolationValvesInSegment(e.Current);
         }
         dict.Add(0, numberOfIsolationValves);
         return dict;
      }

      public int GetNumberOfNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfNodesInSegment;
      }

      public int GetNumberOfOutageNodesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfOutageNodesInSegment;
      }

      /// <summary>
      /// Sums NumberOfNodesInSegment per id into a single key-0 entry.
      /// </summary>
      public IDictionary GetNumberOfNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         int numberOfNodes = 0;
         IDictionary dict = new Hashtable(1);
         while (e.MoveNext()) {
            numberOfNodes += GetNumberOfNodesInSegment(e.Current);
         }
         dict.Add(0, numberOfNodes);
         return dict;
      }

      /// <summary>
      /// Sums outage node counts per id into a single key-0 entry.
      /// </summary>
      public IDictionary GetNumberOfOutageNodesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         int numberOfOutageNodes = 0;
         IDictionary dict = new Hashtable(1);
         while (e.MoveNext()) {
            numberOfOutageNodes += GetNumberOfOutageNodesInSegment(e.Current);
         }
         dict.Add(0, numberOfOutageNodes);
         return dict;
      }

      /// <summary>
      /// Returns the partial-pipe count, not the record's NumberOfPipesInSegment field.
      /// </summary>
      public int GetNumberOfPipesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfPartialPipesInSegment;
      }

      /// <summary>
      /// Likewise returns the outage partial-pipe count.
      /// </summary>
      public int GetNumberOfOutagePipesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfOutagePartialPipesInSegment;
      }

      public int GetNumberOfPumpsInOutageSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfPumpsInOutageSegment;
      }

      public int GetNumberOfPipesWithCheckValvesInOutageSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfPipesWithCheckValvesInOutageSegment;
      }

      /// <summary>
      /// Sums through GetNumberOfPipesInSegment, so this totals partial-pipe counts.
      /// </summary>
      public IDictionary GetNumberOfPipesInSegment(HmIDCollection segmentIds) {
         HmIDCollection.IHmIDCollectionEnumerator e = segmentIds.GetEnumerator();
         int numberOfPipes = 0;
         IDictionary dict = new Hashtable(1);
         while (e.MoveNext()) {
            numberOfPipes += GetNumberOfPipesInSegment(e.Current);
         }
         dict.Add(0, numberOfPipes);
         return dict;
      }

      public int GetNumberOfPipesWithCheckValvesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).NumberOfPipesWithCheckValvesInSegment;
      }

      /// <summary>
      /// isOutage picks between the outage and the regular partial-pipe arrays of the same segment
      /// record.
      /// </summary>
      public SegmentationPartialPipeRecord[] GetPipeRecordsForSegment(int segmentId, bool isOutage) {
         if (isOutage) {
            return GetSegmentRecord(segmentId).OutagePartialPipeRecords;
         }
         return GetSegmentRecord(segmentId).PartialPipeRecords;
      }

      public HmIDCollection GetPipesWithCheckValvesInSegment(int segmentId) {
         return GetSegmentRecord(segmentId).PipesWithCheckValvesInSegment;
      }
      #endregion

      #region Private Functions

      /// <summary>
      /// The system record is read once and cached; later calls reuse it until the next Open.
      /// </summary>
      SegmentationSystemRecord GetSystemRecord() {
         if (m_SegmentationSystemRecord == null) {
            m_SegmentationSystemRecord = m_systemRecordReaderWriter.ReadSystemRecord();
         }
         return m_SegmentationSystemRecord;
      }

      /// <summary>
      /// Nothing is cached here: each call asks the reader-writer again, so the collection
      /// overloads look each segment up twice, once to count and once to collect.
      /// </summary>
      SegmentationSegmentRecord GetSegmentRecord(int segmentId) {
         return m_systemRecordReaderWriter.GetSegmentRecord(segmentId);
      }
      #endregion
   }
}
