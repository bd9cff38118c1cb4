using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Scaffold.Csv
{
    /// <summary>
    /// A header containing all the columns of a <c>CsvTable</c>.
    /// </summary>
    public class CsvHeader
    {
        /// <summary>
        /// Gets all column ids.
        /// </summary>
        public IEnumerable<string> AllColumnIds => m_ColumnIds;
        
        /// <summary>
        /// Gets the column id at the given index.
        /// </summary>
        /// <param name="index">Index of the column id.</param>
        /// <returns>Returns the column at the given index.</returns>
        public string GetColumnId(int index)
        {
            // An index out of range returns null rather than throwing.
            return m_ColumnIds.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Gets the index of the given column id.
        /// </summary>
        /// <param name="columnId">Column id being searched.</param>
        /// <returns>Returns the index of the given column id. Otherwise <c>-1</c> if not found.</returns>
        public int GetIndex(string columnId)
        {
            // Matching is exact and case-sensitive.
            return m_ColumnIds.IndexOf(columnId);
        }

        /// <summary>
        /// Adds a column id.
        /// </summary>
        /// <param name="columnId">Column id being added.</param>
        /// <returns>Returns index position of the column id.</returns>
        public int AddColumnId(string columnId)
        {
            // A duplicate id still takes its own column, so every later index matches its cell;
            // GetIndex finds the first of them.
            m_ColumnIds.Add(columnId);
            // A new id always goes at the end, so earlier indices never shift.
            return m_ColumnIds.Count - 1;
        }

        private readonly List<string> m_ColumnIds = new List<string>();
    }
}
