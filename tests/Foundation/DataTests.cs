/*
 * Tests the CSV reader and the JSON key-value container without starting the player. CsvReader
 * splits text into rows of cells using a CsvConfig; these tests pass it a header flag, delimiter,
 * line break and quote character, and with the header on, the first row becomes Header. JsonData
 * stores typed values under string keys, writes them out with ToJson and reads them back with
 * FromJson. The tests check quoting rules, header lookup, round trips of every value kind, null
 * values, type mismatches and bad keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scaffold.Csv;
using Xunit;

namespace Scaffold.Tests
{
    public class DataTests
    {
        [Fact]
        public void Read_QuotedCells_KeepCommasQuotesAndLineBreaks()
        {
            var reader = new CsvReader();
            // Worked through: the quoted "a,b" stays one cell, a doubled quote becomes one quote,
            // and a quoted CRLF comes back as "\n". The last row ",4" starts with an empty cell.
            var rows = reader.Read("id,text,more\r\n1,\"a,b\",\r\n2,\"say \"\"hi\"\"\"\r\n3,\"line1\r\nline2\",x\r\n,4").ToArray();

            Assert.Equal(new[] { "id", "text", "more" }, reader.Header.AllColumnIds);
            // Rows are not padded to the header's width: the second row has only two cells.
            var expected = new[] { new[] { "1", "a,b", "" }, new[] { "2", "say \"hi\"" }, new[] { "3", "line1\nline2", "x" }, new[] { "", "4" } };
            Assert.Equal(expected, rows);
        }

        [Fact]
        public void Read_WithoutHeader_UnclosedQuoteRunsToEnd()
        {
            var reader = new CsvReader(new CsvConfig(false, ',', "\r\n", '"'));
            // The unclosed quote runs to the end of the input, taking the line break with it as
            // "\n".
            var rows = reader.Read("a,b\r\n\"open\r\nrest").ToArray();

            Assert.Null(reader.Header);
            Assert.Equal(new[] { new[] { "a", "b" }, new[] { "open\nrest" } }, rows);
        }

        [Fact]
        public void Read_UsesConfiguredDelimiterAndQuotationMark()
        {
            var reader = new CsvReader(new CsvConfig(true, ';', "\n", '\''));
            var rows = reader.Read("a;'b;c'\n1;'x;y'").ToArray();

            Assert.Equal(new[] { "a", "b;c" }, reader.Header.AllColumnIds);
            Assert.Equal(new[] { new[] { "1", "x;y" } }, rows);
        }

        [Fact]
        public void Read_EmptyInputWithHeader_GivesNoRows()
        {
            var reader = new CsvReader();
            // Empty input gives no rows but still sets a Header, one with no columns.
            Assert.Empty(reader.Read(""));
            Assert.Empty(reader.Header.AllColumnIds);
        }

        [Fact]
        public void Header_DuplicateName_KeepsLaterIndicesOnTheirCells()
        {
            var reader = new CsvReader();
            var row = reader.Read("a,b,a,c\r\n1,2,3,4").Single();

            // The first "a" keeps index 0, and the later columns keep their positions, so "c" is
            // index 3 and reads "4".
            Assert.Equal(0, reader.Header.GetIndex("a"));
            Assert.Equal("4", row[reader.Header.GetIndex("c")]);
        }

        [Fact]
        public void RoundTrip_KeepsEveryKindOfValue()
        {
            var inner = new JsonData();
            inner.WriteString("name", "q\"n");
            var data = new JsonData();
            data.WriteBool("b", true);
            data.WriteInt("i", -3);
            data.WriteFloat("f", 0.1f);
            data.WriteFloat("nan", float.NaN);
            data.WriteEnum("e", DayOfWeek.Friday);
            data.WriteIntArray("ia", new[] { 1, 2 });
            data.WriteStringArray("sa", new[] { "x", null });
            data.WriteData("inner", inner);
            data.WriteDataArray("list", new[] { inner, new JsonData() });

            var back = JsonData.FromJson(data.ToJson());

            Assert.True(back.ReadBool("b"));
            Assert.Equal(-3, back.ReadInt("i"));
            // The floats are compared bit for bit, so 0.1f must come back exact; NaN must also
            // survive.
            Assert.Equal(BitConverter.SingleToInt32Bits(0.1f), BitConverter.SingleToInt32Bits(back.ReadFloat("f")));
            Assert.True(float.IsNaN(back.ReadFloat("nan")));
            Assert.Equal(DayOfWeek.Friday, back.ReadEnum<DayOfWeek>("e"));
            Assert.Equal(new[] { 1, 2 }, back.ReadIntArray("ia"));
            Assert.Equal(new[] { "x", null }, back.ReadStringArray("sa"));
            Assert.Equal("q\"n", back.ReadData("inner").ReadString("name"));
            // The second array element is an empty JsonData, so reading "name" from it gives null.
            Assert.Equal(new[] { "q\"n", null }, back.ReadDataArray("list").Select(d => d.ReadString("name")));
        }

        [Fact]
        public void Read_NullValuesAndArraysWrittenFromAChangedList()
        {
            var data = new JsonData();
            var list = new List<int> { 1, 2 };
            data.WriteIntArray("list", list);
            data.WriteString("null", null);
            // The list is cleared after being written, yet the read still returns 1 and 2, so the
            // values are stored at write time.
            list.Clear();

            Assert.Equal(new[] { 1, 2 }, data.ReadIntArray("list"));
            // A stored null reads back as a null array with success, but the same key fails as a
            // float.
            Assert.True(data.TryReadIntArray("null", out var none));
            Assert.Null(none);
            Assert.False(data.TryReadFloat("null", out _));
            // An array holding a quoted "1" and a null does not read as doubles.
            Assert.False(JsonData.FromJson("{\"a\":[\"1\",null]}").TryReadDoubleArray("a", out _));
        }

        [Fact]
        public void Read_MissingBadOrInvalidKey_Fails()
        {
            var data = new JsonData();
            data.WriteString("s", "abc");
            data.WriteStringArray("a", new[] { "1", "x" });
            // The blank key is not stored, so Count stays 2 and ReadInt falls back to the default
            // 5.
            data.WriteInt(" ", 1);

            Assert.False(data.TryReadInt("s", out _));
            Assert.False(data.TryReadInt("missing", out _));
            // A failed array read gives null rather than the elements that did parse.
            Assert.False(data.TryReadIntArray("a", out var values));
            Assert.Null(values);
            Assert.Equal(2, data.Count);
            Assert.Equal(5, data.ReadInt(" ", 5));
        }
    }
}
