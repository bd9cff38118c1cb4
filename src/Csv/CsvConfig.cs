namespace Scaffold.Csv
{
    /// <summary>
    /// Configuration for csv reading.
    /// </summary>
    public class CsvConfig
    {
        /// <summary>
        /// Gets whether to expect a header row.
        /// </summary>
        public bool HasHeaderRow { get; private set; }
        
        /// <summary>
        /// Gets the character that separates values.
        /// </summary>
        public char Delimiter { get; private set; }
        
        /// <summary>
        /// Gets the token that separates lines.
        /// </summary>
        public string NewLineMark { get; private set; }
        
        /// <summary>
        /// Gets the token that wraps a value. 
        /// </summary>
        public char QuotationMark { get; private set; }

        /// <summary>
        /// Constructs a csv config.
        /// </summary>
        /// <param name="hasHeaderRow">Whether to expect a header row.</param>
        /// <param name="delimiter">The character that separates values.</param>
        /// <param name="newLineMark">The token that separates lines.</param>
        /// <param name="quotationMark">The token that wraps a value.</param>
        public CsvConfig(bool hasHeaderRow, char delimiter, string newLineMark, char quotationMark)
        {
            // Values are stored without checks. The properties can only be set here, so a config
            // cannot change after it is built.
            HasHeaderRow = hasHeaderRow;
            Delimiter = delimiter;
            NewLineMark = newLineMark;
            // Quotation marks wrap values that contain the delimiter or line breaks.
            QuotationMark = quotationMark;
        }

        /// <summary>
        /// Gets the default csv configuration.
        /// </summary>
        public static CsvConfig Default => new CsvConfig(true, ',', "\r\n", '"');
    }
}
