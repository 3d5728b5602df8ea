namespace Syrofen.Support.Support {
   using System.Collections.Generic;

   /// <summary>
   /// A growable list of int element IDs, in the order they were added; duplicates are kept.
   /// </summary>
   public class HmIDCollection {
      List<int> m_ids;

      #region Constructors

      public HmIDCollection() {
         m_ids = new List<int>();
      }

      public HmIDCollection(int aintCapacity) {
         m_ids = new List<int>(aintCapacity);
      }

      #endregion

      #region Methods

      public void Add(int aintId) {
         m_ids.Add(aintId);
      }

      public void AddRange(HmIDCollection aids) {
         m_ids.AddRange(aids.m_ids);
      }

      public IHmIDCollectionEnumerator GetEnumerator() {
         return new HmIDCollectionEnumerator(m_ids);
      }

      #endregion

      #region Properties

      public int Count {
         get { return m_ids.Count; }
      }

      public int this[int aintIndex] {
         get { return m_ids[aintIndex]; }
      }

      #endregion

      /// <summary>
      /// Walks the IDs from the first; MoveNext must be called before the first Current.
      /// </summary>
      public interface IHmIDCollectionEnumerator {
         bool MoveNext();

         int Current {
            get;
         }
      }

      class HmIDCollectionEnumerator : IHmIDCollectionEnumerator {
         List<int> m_ids;
         int m_index = -1;

         public HmIDCollectionEnumerator(List<int> aids) {
            m_ids = aids;
         }

         public bool MoveNext() {
            m_index++;
            return m_index < m_ids.Count;
         }

         public int Current {
            get { return m_ids[m_index]; }
         }
      }
   }
}
