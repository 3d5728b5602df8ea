/*
 * Round-trip tests for segmentation results files. Each test writes a system record through a
 * storage manager and reader/writer into a per-test temporary folder. It then reopens the file
 * with SegmentationResultReader, or with the outage reader/writer, and checks what comes back.
 * BuildSystemRecord supplies two segments that share node 14 and valve 302, so joined lists show
 * their duplicates. VersionOneRecordWriter lays down an older layout to pin which fields read back
 * at their defaults. Every test closes its reader, and Dispose removes the folder with everything
 * written into it.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader.Tests {
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.IO;
   using Syrofen.Support.Storage;
   using Syrofen.Support.Support;
   using Xunit;

   /// <summary>
   /// Writes results files to a temporary folder through the library's own classes and reads them
   /// back as a caller would.
   /// </summary>
   public class SegmentationResultTests : IDisposable {
      /// <summary>
      /// xUnit builds a new instance of this class for each test, so every test gets its own empty
      /// folder and no test sees another's files.
      /// </summary>
      string m_folder = Directory.CreateTempSubdirectory().FullName;

      public void Dispose() {
         // The recursive delete is needed because the folder still holds the .seg files the test
         // wrote.
         Directory.Delete(m_folder, true);
      }

      #region Results written and read back

      [Fact]
      public void WrittenResultsFile_ReadsBackStudyWideValues() {
         // The file is fully written and closed by WritePlainResults before the reader opens it.
         SegmentationResultReader reader = OpenReader(WritePlainResults(BuildSystemRecord()));

         Assert.Equal(3, reader.GetStudyType());
         Assert.Equal(new[] { 301, 302 }, Ids(reader.GetCriticalValveIDs()));
         Assert.Equal(500.5, reader.GetMaximumSegmentLength());
         Assert.True(reader.GetConsiderValves());
         Assert.Equal(2.0, reader.GetNumberOfSegments());

         // Open is called again on the already open reader without a Close in between, and the
         // study type of 5 shows the second file's values replace the first.
         SegmentationSystemRecord other = BuildSystemRecord();
         other.CriticalStudyType = 5;
         reader.Open(WritePlainResults(other));
         Assert.Equal(5, reader.GetStudyType());
         reader.Close();
      }

      [Fact]
      public void SegmentGetters_ReturnEachSegmentsValues() {
         SegmentationResultReader reader = OpenReader(WritePlainResults(BuildSystemRecord()));

         // Segment arguments are positions in SegmentationSegmentRecords, not isolation segment
         // ids: position 0 answers with id 7 and position 1 with id 8.
         Assert.Equal(new[] { 11, 12, 13 }, Ids(reader.GetNodesInSegment(0)));
         Assert.Equal(3, reader.GetNumberOfNodesInSegment(0));
         Assert.Equal(new[] { 301, 302 }, Ids(reader.GetIsolationValvesInSegment(0)));
         Assert.Equal(2, reader.GetNumberOfIsolationValvesInSegment(0));
         Assert.Equal(new[] { 12 }, Ids(reader.GetClosableNodesInSegment(0)));
         Assert.Equal(1, reader.GetNumberOfClosableNodesInSegment(0));
         Assert.Equal(new[] { 22 }, Ids(reader.GetPipesWithCheckValvesInSegment(0)));
         Assert.Equal(1, reader.GetNumberOfPipesWithCheckValvesInSegment(0));
         Assert.Equal(new[] { 11, 12, 13, 14 }, Ids(reader.GetOutageNodesInSegment(0)));
         Assert.Equal(4, reader.GetNumberOfOutageNodesInSegment(0));
         Assert.Equal(new[] { 14 }, Ids(reader.GetClosableNodesInOutageSegment(0)));
         Assert.Equal(1, reader.GetNumberOfClosableNodesInOutageSegment(0));
         Assert.Equal(1, reader.GetNumberOfPumpsInOutageSegment(0));
         Assert.Equal(1, reader.GetNumberOfPipesWithCheckValvesInOutageSegment(0));
         Assert.Equal(2, reader.GetNumberOfPipesInSegment(0));
         // The record sets no separate outage pipe count, only NumberOfOutagePartialPipesInSegment
         // = 1, and that is the 1 returned here.
         Assert.Equal(1, reader.GetNumberOfOutagePipesInSegment(0));
         Assert.Equal(120.5, reader.GetLengthOfSegment(0));
         Assert.Equal(160.5, reader.GetLengthOfOutageSegment(0));
         Assert.Equal(3.25, reader.GetFluidVolumeOfSegment(0));
         Assert.Equal(4, reader.GetColorIdOfSegment(0));
         Assert.Equal(7, reader.GetIsolationSegmentId(0));
         Assert.Equal(8, reader.GetIsolationSegmentId(1));

         // Passing false selects PartialPipeRecords, giving pipes 21 and 22, while true selects
         // OutagePartialPipeRecords, giving only pipe 23.
         SegmentationPartialPipeRecord[] pipes = reader.GetPipeRecordsForSegment(0, false);
         Assert.Equal(new[] { 21, 22 }, new[] { pipes[0].PipeId, pipes[1].PipeId });
         Assert.Equal(12, pipes[1].StartNodeOrValveId);
         Assert.Equal(301, pipes[1].StopNodeOrValveId);
         Assert.True(pipes[1].IsPartial);
         Assert.True(pipes[1].HasCheckValve);
         Assert.Equal(20.5, pipes[1].ContributingPipeLength);
         Assert.Equal(23, Assert.Single(reader.GetPipeRecordsForSegment(0, true)).PipeId);
         reader.Close();
      }

      [Fact]
      public void SeveralSegmentIds_GiveJoinedListsAndSummedCountsUnderKeyZero() {
         SegmentationResultReader reader = OpenReader(WritePlainResults(BuildSystemRecord()));
         HmIDCollection segmentIds = new HmIDCollection();
         segmentIds.Add(0);
         segmentIds.Add(1);

         // The list overloads return a collection whose single entry, under key 0, joins the
         // segments' lists in order without removing repeats. For example, nodes 11, 12, 13 plus
         // 14, 15 give five ids.
         Assert.Equal(new[] { 11, 12, 13, 14, 15 }, Ids((HmIDCollection)reader.GetNodesInSegment(segmentIds)[0]));
         Assert.Equal(5, reader.GetNumberOfNodesInSegment(segmentIds)[0]);
         // Node 14 sits in both segments' outage lists, so it appears twice and the count is 4 + 2
         // = 6.
         Assert.Equal(new[] { 11, 12, 13, 14, 14, 15 }, Ids((HmIDCollection)reader.GetOutageNodesInSegment(segmentIds)[0]));
         Assert.Equal(6, reader.GetNumberOfOutageNodesInSegment(segmentIds)[0]);
         Assert.Equal(new[] { 301, 302, 302 }, Ids((HmIDCollection)reader.GetIsolationValvesInSegment(segmentIds)[0]));
         Assert.Equal(3, reader.GetNumberOfIsolationValvesInSegment(segmentIds)[0]);
         Assert.Equal(new[] { 12, 15 }, Ids((HmIDCollection)reader.GetClosableNodesInSegment(segmentIds)[0]));
         Assert.Equal(2, reader.GetNumberOfClosableNodesInSegment(segmentIds)[0]);
         // The second segment never sets NumberOfPipesInSegment and holds only one partial pipe
         // record. So the 3 matches the two partial pipes of segment 0 plus the one of segment 1.
         Assert.Equal(3, reader.GetNumberOfPipesInSegment(segmentIds)[0]);
         reader.Close();
      }

      [Fact]
      public void OutageResultsFile_ReadsBackAndIsRefusedAsPlainResults() {
         // The outage file class is what marks this file as outage results; the record and
         // reader/writer are the same kind as for plain files apart from the outage type.
         string filename = WriteResults(true, new OutageSegmentationSystemRecordReaderWriter(BuildSystemRecord()));

         IStorageFile file = new OutageSegmentationBinaryStorageResultFile(filename);
         file.OpenRead();
         IStorageManager manager = new StorageManagerBase(file);
         OutageSegmentationSystemRecordReaderWriter readerWriter = new OutageSegmentationSystemRecordReaderWriter(manager);
         // The reader/writer is registered with the manager before ReadSystemRecord or
         // GetSegmentRecord is called on it.
         manager.Register(readerWriter);
         Assert.Equal(500.5, readerWriter.ReadSystemRecord().MaximumSegmentLength);
         Assert.Equal(new[] { 14, 15 }, Ids(readerWriter.GetSegmentRecord(1).NodesInSegment));
         Assert.Equal(160.5, readerWriter.GetSegmentRecord(0).LengthOfOutageSegment);
         manager.Close();

         // The plain reader rejects the outage file with InvalidDataException instead of reading
         // it as plain results.
         Assert.Throws<InvalidDataException>(() => new SegmentationResultReader().Open(filename));
      }

      [Fact]
      public void FileWrittenAtVersionOne_ReadsLaterFieldsAtTheirDefaults() {
         // VersionOneRecordWriter is handed to WriteResults in place of the normal system record
         // writer, so the file carries the version 1 layout.
         SegmentationResultReader reader = OpenReader(WriteResults(false, new VersionOneRecordWriter()));

         Assert.Equal(250.0, reader.GetMaximumSegmentLength());
         Assert.False(reader.GetConsiderValves());
         Assert.Equal(0, reader.GetStudyType());
         // A version 1 file gives null for the critical valve list. A newer file whose list was
         // null gives an empty list instead, as the null-list test shows.
         Assert.Null(reader.GetCriticalValveIDs());
         Assert.Equal(new[] { 301 }, Ids(reader.GetIsolationValvesInSegment(0)));
         Assert.Equal(new[] { 11 }, Ids(reader.GetNodesInSegment(0)));
         Assert.Equal(9, reader.GetIsolationSegmentId(0));
         Assert.Equal(new[] { 11, 14 }, Ids(reader.GetOutageNodesInSegment(0)));
         SegmentationPartialPipeRecord pipe = Assert.Single(reader.GetPipeRecordsForSegment(0, false));
         Assert.Equal(21, pipe.PipeId);
         Assert.True(pipe.IsPartial);
         Assert.False(pipe.HasCheckValve);
         // The contributing length and check valve flag are absent from the version 1 layout, so
         // they read back as 0.0 and false.
         Assert.Equal(0.0, pipe.ContributingPipeLength);
         Assert.Null(reader.GetClosableNodesInOutageSegment(0));
         Assert.Equal(0, reader.GetNumberOfPumpsInOutageSegment(0));
         Assert.Equal(0.0, reader.GetLengthOfOutageSegment(0));
         reader.Close();
      }

      #endregion

      #region Rules

      /// <summary>
      /// A default SegmentationSegmentRecord leaves every list and pipe array null, which is what
      /// this test writes.
      /// </summary>
      [Fact]
      public void NullIdListsReadBackEmpty_AndNoPartialPipesReadBackNull() {
         SegmentationSystemRecord record = new SegmentationSystemRecord();
         record.SegmentationSegmentRecords = new[] { new SegmentationSegmentRecord() };
         SegmentationResultReader reader = OpenReader(WritePlainResults(record));

         // Null id lists come back as empty collections with a count of 0, while null pipe record
         // arrays stay null.
         Assert.Equal(0, reader.GetCriticalValveIDs().Count);
         Assert.Equal(0, reader.GetNodesInSegment(0).Count);
         Assert.Equal(0, reader.GetClosableNodesInOutageSegment(0).Count);
         Assert.Null(reader.GetPipeRecordsForSegment(0, false));
         Assert.Null(reader.GetPipeRecordsForSegment(0, true));
         reader.Close();
      }

      [Fact]
      public void SegmentIds_PastTheEndThrow_AndAnEmptyListGivesZeroAndAnEmptyList() {
         SegmentationResultReader reader = OpenReader(WritePlainResults(BuildSystemRecord()));

         // The record has two segments, so position 2 is past the end and the reader lets the
         // array's IndexOutOfRangeException through.
         Assert.Throws<IndexOutOfRangeException>(() => reader.GetNodesInSegment(2));
         // An empty id list still produces key 0, with a count of 0 and an empty list, rather than
         // a missing entry.
         Assert.Equal(0, reader.GetNumberOfNodesInSegment(new HmIDCollection())[0]);
         Assert.Equal(0, ((HmIDCollection)reader.GetNodesInSegment(new HmIDCollection())[0]).Count);
         reader.Close();
      }

      #endregion

      #region Helpers

      /// <summary>
      /// Writes the reader/writer's record to a new file, a plain results file or an outage one.
      /// </summary>
      string WriteResults(bool aisOutage, StorageReaderWriter areaderWriter) {
         // A fresh Guid names each file, so several writes in one test cannot overwrite each
         // other.
         string filename = Path.Combine(m_folder, Guid.NewGuid() + ".seg");
         IStorageFile file = aisOutage ? new OutageSegmentationBinaryStorageResultFile(filename)
                                       : new SegmentationBinaryStorageResultFile(filename);
         file.OpenWrite();
         IStorageManager manager = new StorageManagerBase(file);
         // The reader/writer must be registered with the manager before the manager is asked to
         // write it.
         manager.Register(areaderWriter);
         manager.Write(areaderWriter);
         // The manager is closed before the path is returned, so readers always open a completed
         // file.
         manager.Close();
         return filename;
      }

      string WritePlainResults(SegmentationSystemRecord arecord) {
         // Plain results always use SegmentationSystemRecordReaderWriter over the given record.
         return WriteResults(false, new SegmentationSystemRecordReaderWriter(arecord));
      }

      static SegmentationResultReader OpenReader(string afilename) {
         SegmentationResultReader reader = new SegmentationResultReader();
         reader.Open(afilename);
         return reader;
      }

      /// <summary>
      /// Collects ids in enumeration order so Assert.Equal compares whole sequences, order and
      /// repeats included.
      /// </summary>
      static int[] Ids(HmIDCollection aids) {
         List<int> ids = new List<int>();
         foreach (int id in aids) {
            ids.Add(id);
         }
         return ids.ToArray();
      }

      /// <summary>
      /// Builds an id collection in the order the ids are given.
      /// </summary>
      static HmIDCollection IdList(params int[] aids) {
         HmIDCollection ids = new HmIDCollection();
         foreach (int id in aids) {
            ids.Add(id);
         }
         return ids;
      }

      /// <summary>
      /// Fills every field of a partial pipe record; the start and stop ids may be nodes or valves,
      /// as 301 in pipe 22 shows.
      /// </summary>
      static SegmentationPartialPipeRecord Pipe(int apipeId, int astart, int astop, bool aisPartial, bool ahasCheckValve, double alength) {
         SegmentationPartialPipeRecord pipe = new SegmentationPartialPipeRecord();
         pipe.PipeId = apipeId;
         pipe.StartNodeOrValveId = astart;
         pipe.StopNodeOrValveId = astop;
         pipe.IsPartial = aisPartial;
         pipe.HasCheckValve = ahasCheckValve;
         pipe.ContributingPipeLength = alength;
         return pipe;
      }

      /// <summary>
      /// Each Number field is set alongside its list so counts and lists agree. The second segment
      /// leaves pipe lists, check valves, outage pipes, pumps, lengths, volume and colour unset, so
      /// those stay at their defaults.
      /// </summary>
      static SegmentationSystemRecord BuildSystemRecord() {
         SegmentationSegmentRecord first = new SegmentationSegmentRecord();
         first.NumberOfIsolationValvesInSegment = 2;
         first.IsolationValvesInSegment = IdList(301, 302);
         first.NumberOfPipesInSegment = 2;
         first.PipesInSegment = IdList(21, 22);
         first.NumberOfNodesInSegment = 3;
         first.NodesInSegment = IdList(11, 12, 13);
         first.NumberOfClosableNodesInSegment = 1;
         first.ClosableNodesInSegment = IdList(12);
         first.NumberOfPipesWithCheckValvesInSegment = 1;
         first.PipesWithCheckValvesInSegment = IdList(22);
         first.NumberOfPartialPipesInSegment = 2;
         first.PartialPipeRecords = new[] { Pipe(21, 11, 12, false, false, 100), Pipe(22, 12, 301, true, true, 20.5) };
         first.IsolationSegmentId = 7;
         first.NumberOfOutageNodesInSegment = 4;
         first.OutageNodesInSegment = IdList(11, 12, 13, 14);
         first.NumberOfOutagePartialPipesInSegment = 1;
         first.OutagePartialPipeRecords = new[] { Pipe(23, 13, 14, false, false, 40) };
         first.NumberOfClosableNodesInOutageSegment = 1;
         first.ClosableNodesInOutageSegment = IdList(14);
         first.NumberOfPumpsInOutageSegment = 1;
         first.PumpsInOutageSegment = IdList(501);
         first.NumberOfPipesWithCheckValvesInOutageSegment = 1;
         first.PipesWithCheckValvesInOutageSegment = IdList(23);
         first.LengthOfSegment = 120.5;
         first.LengthOfOutageSegment = 160.5;
         first.FluidVolumeOfSegment = 3.25;
         first.ColorIdOfSegment = 4;

         SegmentationSegmentRecord second = new SegmentationSegmentRecord();
         second.NumberOfIsolationValvesInSegment = 1;
         second.IsolationValvesInSegment = IdList(302);
         second.NumberOfNodesInSegment = 2;
         second.NodesInSegment = IdList(14, 15);
         second.NumberOfClosableNodesInSegment = 1;
         second.ClosableNodesInSegment = IdList(15);
         second.NumberOfPartialPipesInSegment = 1;
         second.PartialPipeRecords = new[] { Pipe(23, 14, 15, false, false, 40) };
         second.IsolationSegmentId = 8;
         second.NumberOfOutageNodesInSegment = 2;
         second.OutageNodesInSegment = IdList(14, 15);

         SegmentationSystemRecord record = new SegmentationSystemRecord();
         record.MaximumSegmentLength = 500.5;
         record.ConsiderValves = true;
         record.NumberOfSegments = 2;
         record.CriticalStudyType = 3;
         record.CriticalValveIDs = IdList(301, 302);
         record.SegmentationSegmentRecords = new[] { first, second };
         return record;
      }

      /// <summary>
      /// Writes the system record's layout as version 1 had it: no ConsiderValves or critical
      /// fields, no check valve or contributing length per partial pipe, nothing of version 2.
      /// </summary>
      class VersionOneRecordWriter : StorageReaderWriter {
         /// <summary>
         /// Passing the SystemRecord element type makes this writer fill the same slot as the
         /// normal system record writer.
         /// </summary>
         public VersionOneRecordWriter()
            : base((int)SegmentationStorageElementType.SystemRecord) {
         }

         public override int Version {
            // Reporting 1 here is what makes the reader use the version 1 layout, as the defaults
            // asserted in the version one test show.
            get { return 1; }
         }

         public override void Read(IStorageReadStream astream, int aiVersion) {
            // This class only writes; no test reads through it.
            throw new NotSupportedException();
         }

         public override void Write(IStorageWriteStream astream) {
            // The cast assumes a binary stream; any other stream kind would throw
            // InvalidCastException.
            IStorageBinaryWriteStream stream = (IStorageBinaryWriteStream)astream;
            // Values must follow the reader's version 1 order and types exactly. The first double
            // is read back as the maximum segment length of 250.0.
            stream.Write(250.0);
            stream.Write(1);
            stream.Write(1);
            stream.Write(10.0);
            stream.Write(1.5);
            // The type of each literal picks the Write overload, so an int and a double with the
            // same value are written differently and cannot be swapped.
            stream.Write(2);
            foreach (int value in new[] { 1, 301, 0, 1, 11, 0, 0, 1, 21, 11, 301 }) {
               stream.Write(value);
            }
            // This single bool sits between the two integer runs, and moving it would shift every
            // later value in the layout.
            stream.Write(true);
            foreach (int value in new[] { 9, 2, 11, 14, 0 }) {
               stream.Write(value);
            }
         }
      }

      #endregion
   }
}
