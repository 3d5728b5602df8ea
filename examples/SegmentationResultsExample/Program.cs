/*
 * Builds a two-segment segmentation system record in memory, stores it as one record in the file
 * named by the single argument, then opens that same file with a results reader and prints the
 * study settings and, for each segment, its nodes, isolation valves, length and pipes. The write
 * side is closed before the reader opens the path, so the reader sees the finished file.
 */
namespace Syrofen.Calculations.Segmentation.ResultsReader.Example {
   using System;
   using Syrofen.Support.Storage;
   using Syrofen.Support.Support;

   /// <summary>
   /// Writes a small segmentation results file of two segments to the file named on the command
   /// line, then reads it back with SegmentationResultReader and prints what it holds.
   /// </summary>
   public static class Program {
      public static int Main(string[] args) {
         // Any other count of arguments prints the usage and returns exit code 1 without touching
         // a file.
         if (args.Length != 1) {
            Console.Error.WriteLine("Usage: dotnet run --project examples/SegmentationResultsExample -- FILE");
            return 1;
         }

         IStorageFile file = new SegmentationBinaryStorageResultFile(args[0]);
         file.OpenWrite();
         // The file is already opened for writing, so Register below does not try to read the
         // record; StorageManagerBase reads a non-lazy record on Register only when the file
         // reports itself open for reading.
         IStorageManager manager = new StorageManagerBase(file);
         SegmentationSystemRecordReaderWriter writer = new SegmentationSystemRecordReaderWriter(BuildSystemRecord());
         manager.Register(writer);
         // The manager starts a record under the writer's StorageId and Version, lets the writer
         // fill it, then ends it.
         manager.Write(writer);
         manager.Close();

         SegmentationResultReader reader = new SegmentationResultReader();
         reader.Open(args[0]);
         Console.WriteLine("Study type: " + reader.GetStudyType());
         Console.WriteLine("Critical valves: " + Join(reader.GetCriticalValveIDs()));
         Console.WriteLine("Maximum segment length: " + reader.GetMaximumSegmentLength());
         Console.WriteLine("Consider valves: " + reader.GetConsiderValves());
         Console.WriteLine("Number of segments: " + reader.GetNumberOfSegments());
         // Segment ids here run from 0 to the count minus one.
         for (int segmentId = 0; segmentId < reader.GetNumberOfSegments(); segmentId++) {
            Console.WriteLine("Segment " + segmentId + " (isolation segment " + reader.GetIsolationSegmentId(segmentId) + ")");
            Console.WriteLine("   Nodes: " + Join(reader.GetNodesInSegment(segmentId)));
            Console.WriteLine("   Isolation valves: " + Join(reader.GetIsolationValvesInSegment(segmentId)));
            Console.WriteLine("   Length: " + reader.GetLengthOfSegment(segmentId));
            foreach (SegmentationPartialPipeRecord pipe in reader.GetPipeRecordsForSegment(segmentId, false)) {
               Console.WriteLine("   Pipe " + pipe.PipeId + " from " + pipe.StartNodeOrValveId + " to " + pipe.StopNodeOrValveId
                                 + (pipe.IsPartial ? ", partial, " + pipe.ContributingPipeLength + " inside" : ""));
            }
         }
         reader.Close();
         return 0;
      }

      /// <summary>
      /// Each id is followed by a space and the last one trimmed, so IdList(301, 302) gives "301
      /// 302" and an empty collection gives "".
      /// </summary>
      static string Join(HmIDCollection aids) {
         string text = "";
         // foreach works through the GetEnumerator, MoveNext and Current pattern that
         // HmIDCollection exposes.
         foreach (int id in aids) {
            text += id + " ";
         }
         return text.TrimEnd();
      }

      static HmIDCollection IdList(params int[] aids) {
         HmIDCollection ids = new HmIDCollection(aids.Length);
         foreach (int id in aids) {
            ids.Add(id);
         }
         return ids;
      }

      static SegmentationPartialPipeRecord Pipe(int apipeId, int astart, int astop, double apartialLength) {
         SegmentationPartialPipeRecord pipe = new SegmentationPartialPipeRecord();
         pipe.PipeId = apipeId;
         pipe.StartNodeOrValveId = astart;
         pipe.StopNodeOrValveId = astop;
         // A contributing length of 0 marks a whole pipe; Pipe(22, 12, 301, 45.5) is partial with
         // 45.5 inside.
         pipe.IsPartial = apartialLength > 0;
         pipe.ContributingPipeLength = apartialLength;
         return pipe;
      }

      /// <summary>
      /// Each count is taken from its collection or array, so counts and contents always agree.
      /// </summary>
      static SegmentationSegmentRecord Segment(int aisolationSegmentId, HmIDCollection anodes, HmIDCollection avalves,
                                               double alength, params SegmentationPartialPipeRecord[] apipes) {
         SegmentationSegmentRecord segment = new SegmentationSegmentRecord();
         segment.IsolationSegmentId = aisolationSegmentId;
         segment.NumberOfNodesInSegment = anodes.Count;
         segment.NodesInSegment = anodes;
         segment.NumberOfIsolationValvesInSegment = avalves.Count;
         segment.IsolationValvesInSegment = avalves;
         segment.LengthOfSegment = alength;
         segment.NumberOfPartialPipesInSegment = apipes.Length;
         segment.PartialPipeRecords = apipes;
         return segment;
      }

      static SegmentationSystemRecord BuildSystemRecord() {
         SegmentationSystemRecord record = new SegmentationSystemRecord();
         record.MaximumSegmentLength = 500;
         record.ConsiderValves = true;
         record.CriticalStudyType = 1;
         record.CriticalValveIDs = IdList(301);
         // Pipe 22 shows up in both segments, 45.5 in the first and 30 in the second, and valve
         // 301 bounds both segments.
         record.SegmentationSegmentRecords = new[] {
            Segment(1, IdList(11, 12), IdList(301), 145.5, Pipe(21, 11, 12, 0), Pipe(22, 12, 301, 45.5)),
            Segment(2, IdList(13, 14), IdList(301, 302), 80, Pipe(22, 301, 13, 30), Pipe(23, 13, 14, 0))
         };
         // Derived from the array, so it is 2 here.
         record.NumberOfSegments = record.SegmentationSegmentRecords.Length;
         return record;
      }
   }
}
