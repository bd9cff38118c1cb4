/*
 * Splits CSV text lazily into rows of cell strings, using the delimiter and quotation mark from a
 * CsvConfig, or CsvConfig.Default when none is given. When the config has a header row, that row's
 * cells are recorded as column ids in Header before any data row is yielded. Quoted cells may
 * contain delimiters, doubled quotation marks for a literal one, and line breaks; in the last case
 * further lines are pulled from the same reader and joined with '\n'. Because Read is an iterator,
 * nothing, not even the header, is read until enumeration starts.
 */
#nullable enable
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Scaffold.Csv
{
    public class CsvReader
    {
        private readonly CsvConfig m_Config;
        /// <summary>
        /// Set when enumeration of Read begins with a header-row config; each such Read replaces
        /// it.
        /// </summary>
        private CsvHeader? m_Header;

        public CsvReader(CsvConfig? config = null)
        {
            m_Config = config ?? CsvConfig.Default;
        }

        public CsvHeader? Header => m_Header;

        public IEnumerable<string[]> Read(string csvFileContents)
        {
            using StringReader reader = new StringReader(csvFileContents);

            if (m_Config.HasHeaderRow)
            {
                // Empty text gives a null row here, which leaves an empty header.
                IEnumerable<string>? headerRow = ReadRow(reader);
                m_Header = new CsvHeader();
                foreach (string cell in headerRow ?? Enumerable.Empty<string>())
                {
                    m_Header.AddColumnId(cell);
                }
            }

            while (TryReadRow(reader, out IEnumerable<string>? row))
            {
                // ToArray forces the lazy cell sequence now. It has to finish before the next
                // TryReadRow, because a quoted cell can consume later lines from the same reader.
                yield return row.ToArray();
            }
        }

        private bool TryReadRow(StringReader reader, out IEnumerable<string>? row, StringBuilder? quoteBuffer = null)
        {
            row = ReadRow(reader, quoteBuffer);
            return row != null;
        }

        private IEnumerable<string>? ReadRow(StringReader reader, StringBuilder? quoteBuffer = null)
        {
            string? line = reader.ReadLine();
            return line == null ? null : ReadCells(reader, line, quoteBuffer);
        }

        private IEnumerable<string> ReadCells(StringReader reader, string line, StringBuilder? buffer)
        {
            int pos = 0;

            // Runs while pos is at most the line length, so "a," yields "a" and then "". ReadCell
            // ends the row by moving pos past the length. When a quoted cell reaches end of input,
            // line becomes null, and the lifted comparison is false.
            while (line?.Length >= pos)
            {
                yield return ReadCell(reader, ref line, ref pos, ref buffer);
            }
        }

        private string ReadCell(StringReader reader, ref string line, ref int position, ref StringBuilder? buffer)
        {
            int length = line.Length;
            if (position >= length)
            {
                position = length + 1;

                // This is a special case where the last character in the row is a ','
                // so more cells exist on that line, but they are empty
                return "";
            }

            while (true)
            {
                char character = line[position];

                if (character == m_Config.QuotationMark)
                {
                    buffer ??= new StringBuilder();
                    // The buffer is created on the first quoted cell and then reused, cleared, for
                    // later quoted cells in the same row.
                    buffer.Clear();

                    // Skips the opening quotation mark; start marks where the pending cell text
                    // begins.
                    int start = ++position;

                    while (true)
                    {
                        // At or past the line end there is no closing mark, which sends the cell
                        // on to the next line.
                        int next = position < length ? line.IndexOf(m_Config.QuotationMark, position) : -1;
                        int afterNext = next + 1;
                        if (next < 0)
                        {
                            // For an unclosed quote, the rest of this line is kept and the cell
                            // continues on the next line, joined by '\n'. At end of input the text
                            // so far is returned.
                            buffer.Append(line, start, length - start);
                            string? nextLine = reader.ReadLine();

                            line = nextLine!;
                            if (nextLine == null)
                            {
                                return buffer.ToString();
                            }

                            buffer.Append('\n');
                            start = position = 0;
                            length = nextLine.Length;
                            continue;
                        }

                        // A quotation mark followed by the delimiter or the line end closes the
                        // cell, and position skips both. For example, in "x,y",z the closing mark
                        // is at index 4, so the cell is x,y and the next cell starts at index 6.
                        if (afterNext == length || line[afterNext] == m_Config.Delimiter)
                        {
                            position = next + 2;
                            return buffer.Append(line, start, next - start).ToString();
                        }

                        // For a doubled mark, text is copied through the first mark of the pair as
                        // a literal and resumes after the second, so "a""b" yields a"b.
                        if (line[afterNext] == m_Config.QuotationMark)
                        {
                            buffer.Append(line, start, next - start + 1);
                            position = start = next + 2;
                        }
                        else
                        {
                            // A lone mark that is neither doubled nor closing stays in the cell
                            // text; position creeps forward until the search passes it.
                            position++;
                        }
                    }
                }

                // An unquoted cell runs to the next delimiter or to the line end, with no
                // trimming.
                int comma = line.IndexOf(m_Config.Delimiter, position);
                int cellStart = position;

                if (comma < 0)
                {
                    // This is the last cell on the line; moving position past the length ends the
                    // row loop.
                    position = length + 1;
                    return line.Substring(cellStart, line.Length - cellStart);
                }
                else if (comma == position)
                {
                    // If the first character is a comma, don't advance the cursor
                    // to allow for empty cells
                    position++;
                    return "";
                }
                else
                {
                    // Skips the delimiter so the next cell starts right after it.
                    position = comma + 1;
                    return line.Substring(cellStart, comma - cellStart);
                }
            }
        }
    }
}
