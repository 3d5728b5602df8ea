/*
 * Saves and loads one segmentation result record as a binary block through the storage manager,
 * together with all of its per-segment records. The storage layer works with this object through
 * its overridden Read, Write and Version members. Write always emits the newest layout, version 5.
 * Read takes the stored version number and skips any field that was added after that version, so
 * the field order in Write and in the Read methods must stay exactly the same. ReadSystemRecord
 * caches the loaded record in a field, and GetSegmentRecord reads from that cache.
 */
using System;
using Syrofen.Support.Storage;
using Syrofen.Support.Support;

namespace Syrofen.Calculations.Segmentation.ResultsReader
{
   /// <summary>
   /// Holds at most one system record at a time: either the one given to the constructor, for
   /// writing, or the one built by Read, for callers.
   /// </summary>
   public class SegmentationSystemRecordReaderWriter : SegmentationRecordReaderWriterBase
   {
      #region Fields.
      /// <summary>
      /// This is null until a record is passed in or Read builds one; ReadSystemRecord uses null as
      /// its "not loaded yet" signal.
      /// </summary>
      SegmentationSystemRecord m_SegmentationSystemRecord;
      /// <summary>
      /// This value is given to the base constructors and to GetStorageElementId, and it is the
      /// same for every instance.
      /// </summary>
      static readonly int SEGMENTATION_SYSTEM_RECORD_ID;
      #endregion

      #region Constructors.

      /// <summary>
      /// Use this constructor to load; ReadSystemRecord fills the record later.
      /// </summary>
      public SegmentationSystemRecordReaderWriter()
         : base(SEGMENTATION_SYSTEM_RECORD_ID)
      { }

      /// <summary>
      /// Use this constructor to save the given record. Because the field is already set,
      /// ReadSystemRecord on this instance returns this record and does not touch storage.
      /// </summary>
      public SegmentationSystemRecordReaderWriter(SegmentationSystemRecord asystemRecord)
         : base(SEGMENTATION_SYSTEM_RECORD_ID)
      {
         m_SegmentationSystemRecord = asystemRecord;
      }

      /// <summary>
      /// This overload passes no record id to the base.
      /// </summary>
      public SegmentationSystemRecordReaderWriter(IStorageManager storageManager)
         : base(storageManager)
      { }

      #endregion

      #region Methods.

      /// <summary>
      /// Sets the storage element id on every call, but asks the storage manager to read only while
      /// the record is still null. Later calls return the same instance that was built earlier.
      /// </summary>
      public SegmentationSystemRecord ReadSystemRecord()
      {
         m_intId = GetStorageElementId(SEGMENTATION_SYSTEM_RECORD_ID);
         if (m_SegmentationSystemRecord == null)
         {
            StorageManager.Read(this);
         }
         return m_SegmentationSystemRecord;
      }

      public SegmentationSegmentRecord GetSegmentRecord(int segmentId)
      {
         // The segmentId is used as a position in the array, not looked up by id. A value outside
         // 0 to Length-1 throws IndexOutOfRangeException.
         return ReadSystemRecord().SegmentationSegmentRecords[segmentId];
      }

      #endregion

      #region IStorageStreamCollaborator Members

      /// <summary>
      /// A fresh record replaces any cached one, so a repeated read never mixes old and new data.
      /// Fields are read in the order Write wrote them, and the version checks skip fields that a
      /// file of that version does not contain.
      /// </summary>
      public override void Read(IStorageReadStream astream, int aiVersion)
      {
         m_SegmentationSystemRecord = new SegmentationSystemRecord();

         IStorageBinaryReadStream StorageBinaryReadStream = (IStorageBinaryReadStream)astream;
         m_SegmentationSystemRecord.MaximumSegmentLength = StorageBinaryReadStream.ReadDouble();
         m_SegmentationSystemRecord.NumberOfSegments = StorageBinaryReadStream.ReadInt();
         // ConsiderValves exists only from version 4 on. Example: a version 3 stream goes straight
         // from NumberOfSegments to the critical-study block check, which also fails (3 > 4 is
         // false), and then to the segment records.
         if (aiVersion > 3)
         {
            m_SegmentationSystemRecord.ConsiderValves = StorageBinaryReadStream.ReadBoolean();
         }
         // The critical study fields exist only in version 5. For older streams, CriticalValveIDs
         // keeps the default set by the record's constructor.
         if (aiVersion > 4)
         {
            m_SegmentationSystemRecord.CriticalStudyType = StorageBinaryReadStream.ReadInt();

            int count = StorageBinaryReadStream.ReadInt();
            // A stored count of zero still produces an empty collection, not null. So a record
            // written with null CriticalValveIDs comes back with an empty collection.
            m_SegmentationSystemRecord.CriticalValveIDs = new HmIDCollection(count);
            for (int i = 0; i < count; i++)
            {
               m_SegmentationSystemRecord.CriticalValveIDs.Add(StorageBinaryReadStream.ReadInt());
            }
         }
        
         ReadSegmentRecords(StorageBinaryReadStream, aiVersion);
      }

      /// <summary>
      /// Writes every field of the version 5 layout with no version checks. The order here must
      /// match the order in Read field by field, or every later value is read from the wrong
      /// offset.
      /// </summary>
      public override void Write(IStorageWriteStream astream)
      {
         IStorageBinaryWriteStream StorageBinaryWriteStream = (IStorageBinaryWriteStream)astream;
         StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.MaximumSegmentLength);
         StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.NumberOfSegments);
         StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.ConsiderValves);
         StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.CriticalStudyType);
         // A null collection is written as a count of 0, so Read always finds a count at this
         // point.
         if (m_SegmentationSystemRecord.CriticalValveIDs != null)
         {
            StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.CriticalValveIDs.Count);
            for (int i = 0; i < m_SegmentationSystemRecord.CriticalValveIDs.Count; i++)
            {
                  StorageBinaryWriteStream.Write(m_SegmentationSystemRecord.CriticalValveIDs[i]);
            }
         }
         else
         {
            StorageBinaryWriteStream.Write(0);
         }
                  
         WriteSegmentRecords(StorageBinaryWriteStream);
      }

      /// <summary>
      /// This is the version stamped on written data and passed back to Read as aiVersion. If you
      /// add a field, raise this number, append the field in Write, and guard its read with the new
      /// number.
      /// </summary>
      public override int Version
      {
         get
         {
            return 5;
         }
      }

      /// <summary>
      /// Each collection follows its Number... property, not its actual Count. The reader uses that
      /// stored number to decide how many ids to read, so the property must equal the collection's
      /// size. Example: NumberOfPipesInSegment = 2 with two ids writes 2, id, id. If it said 3, the
      /// reader would take the next field as a third pipe.
      /// </summary>
      protected virtual void WriteSegmentRecord(IStorageBinaryWriteStream aBinaryWriteStream,
                                                SegmentationSegmentRecord segmentationSegmentRecord)
      {
         aBinaryWriteStream.Write(segmentationSegmentRecord.LengthOfSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.FluidVolumeOfSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.ColorIdOfSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfIsolationValvesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.IsolationValvesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfPipesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.PipesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfNodesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.NodesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfClosableNodesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.ClosableNodesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfPipesWithCheckValvesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.PipesWithCheckValvesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfPartialPipesInSegment);
         // False selects PartialPipeRecords. The count written on the line above must equal that
         // array's length, because a null array writes no entries.
         WriteSegmentPartialPipeCollection(aBinaryWriteStream, segmentationSegmentRecord, false);
         aBinaryWriteStream.Write(segmentationSegmentRecord.IsolationSegmentId);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfOutageNodesInSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.OutageNodesInSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfOutagePartialPipesInSegment);
         // True selects OutagePartialPipeRecords, paired with NumberOfOutagePartialPipesInSegment
         // above.
         WriteSegmentPartialPipeCollection(aBinaryWriteStream, segmentationSegmentRecord, true);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfClosableNodesInOutageSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.ClosableNodesInOutageSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfPumpsInOutageSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.PumpsInOutageSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.NumberOfPipesWithCheckValvesInOutageSegment);
         WriteSegmentElementCollection(aBinaryWriteStream, segmentationSegmentRecord.PipesWithCheckValvesInOutageSegment);
         aBinaryWriteStream.Write(segmentationSegmentRecord.LengthOfOutageSegment); 
      }

      /// <summary>
      /// Builds one segment record in the same field order as WriteSegmentRecord. Fields that a
      /// version does not contain keep the defaults from the new record's constructor.
      /// </summary>
      protected virtual SegmentationSegmentRecord ReadSegmentRecord(IStorageBinaryReadStream aBinaryReadStream, int aiVersion)
      {
         SegmentationSegmentRecord s = new SegmentationSegmentRecord();

         s.LengthOfSegment = aBinaryReadStream.ReadDouble();
         s.FluidVolumeOfSegment = aBinaryReadStream.ReadDouble();
         s.ColorIdOfSegment = aBinaryReadStream.ReadInt();
         s.NumberOfIsolationValvesInSegment = aBinaryReadStream.ReadInt();
         s.IsolationValvesInSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion,
                                                                   s.NumberOfIsolationValvesInSegment);
         s.NumberOfPipesInSegment = aBinaryReadStream.ReadInt();
         s.PipesInSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, s.NumberOfPipesInSegment);
         s.NumberOfNodesInSegment = aBinaryReadStream.ReadInt();
         s.NodesInSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, s.NumberOfNodesInSegment);
         s.NumberOfClosableNodesInSegment = aBinaryReadStream.ReadInt();
         s.ClosableNodesInSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, s.NumberOfClosableNodesInSegment);
         s.NumberOfPipesWithCheckValvesInSegment = aBinaryReadStream.ReadInt();
         s.PipesWithCheckValvesInSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, 
                                                                            s.NumberOfPipesWithCheckValvesInSegment);
         s.NumberOfPartialPipesInSegment = aBinaryReadStream.ReadInt();
         
         s.PartialPipeRecords = ReadSegmentPartialPipeCollection(aBinaryReadStream, aiVersion,
                                                                 s.NumberOfPartialPipesInSegment);
         // The isolation segment id, the outage nodes and the outage partial pipes were added in
         // version 1.
         if (aiVersion > 0)
         {
            s.IsolationSegmentId = aBinaryReadStream.ReadInt();
            s.NumberOfOutageNodesInSegment = aBinaryReadStream.ReadInt();
            s.OutageNodesInSegment = ReadSegmentElementCollection(aBinaryReadStream,
                                                                  aiVersion, s.NumberOfOutageNodesInSegment);
            s.NumberOfOutagePartialPipesInSegment = aBinaryReadStream.ReadInt();
            s.OutagePartialPipeRecords = ReadSegmentPartialPipeCollection(aBinaryReadStream, aiVersion, 
                                                                          s.NumberOfOutagePartialPipesInSegment);
         }
         // From version 2 on, the stream also has the closable nodes, pumps and check-valve pipes
         // of the outage segment, plus its length.
         if (aiVersion > 1)
         {
            s.NumberOfClosableNodesInOutageSegment = aBinaryReadStream.ReadInt();
            s.ClosableNodesInOutageSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, 
                                                                           s.NumberOfClosableNodesInOutageSegment);
            s.NumberOfPumpsInOutageSegment = aBinaryReadStream.ReadInt();
            s.PumpsInOutageSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion, 
                                                                  s.NumberOfPumpsInOutageSegment);
            s.NumberOfPipesWithCheckValvesInOutageSegment = aBinaryReadStream.ReadInt();
            s.PipesWithCheckValvesInOutageSegment = ReadSegmentElementCollection(aBinaryReadStream, aiVersion,
                                                                                 s.NumberOfPipesWithCheckValvesInOutageSegment);
            s.LengthOfOutageSegment = aBinaryReadStream.ReadDouble();
         }
         return s;
      }

      /// <summary>
      /// This is always SystemRecord, the only member of the enum.
      /// </summary>
      protected override SegmentationStorageElementType StorageElementType
      {
         get { return SegmentationStorageElementType.SystemRecord; }
      }

      #endregion

      #region Private and protected methods.

      /// <summary>
      /// Writes the array length first, then each record in order. Read uses the same positions as
      /// segment indexes for GetSegmentRecord. The array must not be null, because Length is read
      /// without a check.
      /// </summary>
      private void WriteSegmentRecords(IStorageBinaryWriteStream aBinaryWriteStream)
      {
         SegmentationSegmentRecord[] SegmentationSegmentRecords =
            m_SegmentationSystemRecord.SegmentationSegmentRecords;

         int count = SegmentationSegmentRecords.Length;
         aBinaryWriteStream.Write(count);

         for (int segRecId = 0; segRecId < count; segRecId++)
         {
            WriteSegmentRecord(aBinaryWriteStream, SegmentationSegmentRecords[segRecId]);
         }
      }

      /// <summary>
      /// Allocates the array from the stored count. A negative count makes the allocation throw
      /// OverflowException, and zero gives an empty array.
      /// </summary>
      private void ReadSegmentRecords(IStorageBinaryReadStream aBinaryReadStream, int aiVersion)
      {
         int count = aBinaryReadStream.ReadInt();

         m_SegmentationSystemRecord.SegmentationSegmentRecords = new SegmentationSegmentRecord[count];

         for (int segRecId = 0; segRecId < count; segRecId++)
         {
            m_SegmentationSystemRecord.SegmentationSegmentRecords[segRecId] = ReadSegmentRecord(aBinaryReadStream, aiVersion);
         }
      }

      /// <summary>
      /// Returns null for a count of zero, while ReadSegmentElementCollection returns an empty
      /// collection. Code using PartialPipeRecords or OutagePartialPipeRecords must handle null.
      /// </summary>
      private SegmentationPartialPipeRecord[] ReadSegmentPartialPipeCollection(
         IStorageBinaryReadStream aBinaryReadStream, int aiVersion, int numberOfPartialPipes)
      {
         if (numberOfPartialPipes == 0)
         {
            //No partial pipe to read. Return null, to save space assume default values in case when 
            //array is to be initialized.
            return null;
         }

         SegmentationPartialPipeRecord[] partialPipeRecords = new SegmentationPartialPipeRecord[numberOfPartialPipes];
         for (int i = 0; i < numberOfPartialPipes; i++)
         {
            partialPipeRecords[i] = ReadPartialPipeRecord(aBinaryReadStream, aiVersion);
         }
         return partialPipeRecords;
      }

      /// <summary>
      /// Writes only the entries; the count was already written by the caller. A null or empty
      /// array writes nothing, which matches a stored count of 0 read back as null.
      /// </summary>
      private void WriteSegmentPartialPipeCollection(IStorageBinaryWriteStream aBinaryWriteStream,
                                                     SegmentationSegmentRecord segmentRecord, bool isOutage)
      {
         int count = 0;
         if (isOutage)
         {
            if (segmentRecord.OutagePartialPipeRecords != null)
            {
               count = segmentRecord.OutagePartialPipeRecords.Length;
            }
            else
            {
               return;
            }
         }
         else
         {
            if (segmentRecord.PartialPipeRecords != null)
            {
               count = segmentRecord.PartialPipeRecords.Length;
            }
            else
            {
               return;
            }
         }

         if (count == 0)
         {
            return;
         }

         SegmentationPartialPipeRecord[] partialPipeRecords;
         if (isOutage)
         {
            partialPipeRecords = segmentRecord.OutagePartialPipeRecords;
         }
         else
         {
            partialPipeRecords = segmentRecord.PartialPipeRecords;
         }

         for (int i = 0; i < count; i++)
         {
            WritePartialPipeRecord(aBinaryWriteStream, partialPipeRecords[i]);
         }
      }

      /// <summary>
      /// Writes all six fields, so every newly written entry has the version 3 layout that
      /// ReadPartialPipeRecord expects.
      /// </summary>
      private void WritePartialPipeRecord(IStorageBinaryWriteStream aBinaryWriteStream,
                                          SegmentationPartialPipeRecord partialPipeRecord)
      {
         aBinaryWriteStream.Write(partialPipeRecord.PipeId);
         aBinaryWriteStream.Write(partialPipeRecord.StartNodeOrValveId);
         aBinaryWriteStream.Write(partialPipeRecord.StopNodeOrValveId);
         aBinaryWriteStream.Write(partialPipeRecord.IsPartial);
         aBinaryWriteStream.Write(partialPipeRecord.HasCheckValve);
         aBinaryWriteStream.Write(partialPipeRecord.ContributingPipeLength);
      }

      /// <summary>
      /// Reads four fields in every version. HasCheckValve and ContributingPipeLength come only
      /// from version 3 on, so older entries keep the defaults set by the constructor.
      /// </summary>
      private SegmentationPartialPipeRecord ReadPartialPipeRecord(IStorageBinaryReadStream aBinaryReadStream, 
                                                                  int aiVersion)
      {
         SegmentationPartialPipeRecord partialPipeRecord = new SegmentationPartialPipeRecord();
         partialPipeRecord.PipeId = aBinaryReadStream.ReadInt();
         partialPipeRecord.StartNodeOrValveId = aBinaryReadStream.ReadInt();
         partialPipeRecord.StopNodeOrValveId = aBinaryReadStream.ReadInt();
         partialPipeRecord.IsPartial = aBinaryReadStream.ReadBoolean();
         if (aiVersion > 2)
         {
            partialPipeRecord.HasCheckValve = aBinaryReadStream.ReadBoolean();
            partialPipeRecord.ContributingPipeLength = aBinaryReadStream.ReadDouble();
         }
         return partialPipeRecord;
      }

      /// <summary>
      /// A count of zero or less gives an empty collection, and nothing is read. aiVersion does not
      /// change how this method reads.
      /// </summary>
      protected HmIDCollection ReadSegmentElementCollection(IStorageBinaryReadStream aBinaryReadStream, int aiVersion,
                                                            int countOfElements)
      {
         if (countOfElements > 0)
         {
            HmIDCollection elementHmIDCollection
               = new HmIDCollection(countOfElements);

            for (int i = 0; i < countOfElements; i++)
            {
               elementHmIDCollection.Add(aBinaryReadStream.ReadInt());
            }

            return elementHmIDCollection;
         }

         return new HmIDCollection();
      }

      /// <summary>
      /// Writes only the ids and no count, so the caller must have written a matching count first.
      /// A null or empty collection writes nothing, which fits a count of 0.
      /// </summary>
      protected void WriteSegmentElementCollection(IStorageBinaryWriteStream aBinaryWriteStream,
                                                   HmIDCollection elementHmIDCollection)
      {
         if (elementHmIDCollection != null && elementHmIDCollection.Count > 0)
         {
            HmIDCollection.IHmIDCollectionEnumerator hmIDCollectionEnumerator = elementHmIDCollection.GetEnumerator();
            while (hmIDCollectionEnumerator.MoveNext())
            {
               aBinaryWriteStream.Write(hmIDCollectionEnumerator.Current);
            }
         }
      }
      #endregion
   }

   /// <summary>
   /// Its value is returned by StorageElementType to tell the storage layer which kind of element
   /// this is.
   /// </summary>
   public enum SegmentationStorageElementType
   {
      SystemRecord = 0
   }
}
