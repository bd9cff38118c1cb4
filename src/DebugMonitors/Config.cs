namespace Scaffold.DebugMonitors
{
    /// <summary>
    /// Configuration for rendering in a debug monitor.
    /// </summary>
    public readonly struct Config
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Config"/> struct.
        /// </summary>
        /// <param name="pageId">The monitor page.</param>
        /// <param name="location">The monitor location.</param>
        public Config(int pageId, Locations location)
        {
            PageId = pageId;
            Location = location;
        }

        /// <summary>
        /// The page that the debug monitor is on.
        /// </summary>
        public int PageId { get; }

        /// <summary>
        /// The location of the debug monitor.
        /// </summary>
        public Locations Location { get; }

        /// <summary>
        /// Formats the text with the given formatting.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Bold(string text) =>
                $"{BeginBold}{text}{EndBold}";

        /// <summary>
        /// Formats the text with the given formatting.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Italic(string text) =>
                $"{BeginItalic}{text}{EndItalic}";

        /// <summary>
        /// Sets the text colour to a shade of red.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Error(string text) =>
                Red(text);

        /// <summary>
        /// Sets the text colour to a warning yellow's.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Warning(string text) =>
                Yellow(text);

        /// <summary>
        /// Sets the text colour to a success green's.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Success(string text) =>
                Green(text);

        /// <summary>
        /// Sets the text colour.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <param name="colourCode">The colour code.</param>
        /// <returns>The text formatted text.</returns>
        public string Colour(string text, string colourCode) =>
                BeginColour(colourCode) + text + EndColour;

        /// <summary>
        /// Sets the text colour to white.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string White(string text) =>
                BeginWhite + text + EndColour;

        /// <summary>
        /// Sets the text colour to red.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Red(string text) =>
                BeginRed + text + EndColour;

        /// <summary>
        /// Sets the text colour to yellow.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Yellow(string text) =>
                BeginYellow + text + EndColour;

        /// <summary>
        /// Sets the text colour to green.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Green(string text) =>
                BeginGreen + text + EndColour;

        /// <summary>
        /// Sets the text colour to blue.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Blue(string text) =>
                BeginBlue + text + EndColour;

        /// <summary>
        /// Sets the text colour to grey.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Grey(string text) =>
                BeginGrey + text + EndColour;

        /// <summary>
        /// Sets the text colour to black.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The text formatted text.</returns>
        public string Black(string text) =>
                BeginBlack + text + EndColour;

        /// <summary>
        /// Formats the text with oversize with a specific amount.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Largest(string text) =>
                BeginSize(Sizes.Largest) + text + EndSize;

        /// <summary>
        /// Formats the text with oversize with a specific amount.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Larger(string text) =>
                BeginSize(Sizes.Larger) + text + EndSize;

        /// <summary>
        /// Formats the text with oversize with a specific amount.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Large(string text) =>
                BeginSize(Sizes.Large) + text + EndSize;

        /// <summary>
        /// Formats the text with undersize with a specific amount.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Small(string text) =>
                BeginSize(Sizes.Small) + text + EndSize;

        /// <summary>
        /// Formats the text with undersize with a specific amount.
        /// </summary>
        /// <param name="text">The text to format.</param>
        /// <returns>The formatted text.</returns>
        public string Smaller(string text) =>
                BeginSize(Sizes.Smaller) + text + EndSize;

        /// <summary>
        /// Begins formatting a colour.
        /// </summary>
        /// <param name="colourCode">The hex colour code: No #, e.g. FF0000 for red.</param>
        /// <returns>The formatted string.</returns>
        public string BeginColour(string colourCode) =>
                "<color=#" + colourCode + ">";

        /// <summary>
        /// Begins scaling the text.
        /// </summary>
        /// <param name="size">The scale of the text.</param>
        /// <returns>The formatted string.</returns>
        public string BeginSize(Sizes size) =>
            size switch
            {
                Sizes.Largest => BeginLargest,
                Sizes.Larger => BeginLarger,
                Sizes.Large => BeginLarge,
                Sizes.Small => BeginSmall,
                Sizes.Smaller => BeginSmaller,
                _ => BeginMedium,
            };

        /// <summary>
        /// Ends scaling.
        /// </summary>
        public string EndSize => "</size>";

        /// <summary>
        /// The scale of the text.
        /// </summary>
        public enum Sizes
        {
            /// <summary>
            /// 200%
            /// </summary>
            Largest,

            /// <summary>
            /// 140%
            /// </summary>
            Larger,

            /// <summary>
            /// 120%
            /// </summary>
            Large,

            /// <summary>
            /// 100%
            /// </summary>
            Normal,

            /// <summary>
            /// 80%
            /// </summary>
            Small,

            /// <summary>
            /// 60%
            /// </summary>
            Smaller,
        }

        /// <summary>
        /// The body tag to use to make text bold.
        /// </summary>
        public const string BeginBold = "<b>";

        /// <summary>
        /// The body tag to use to stop making text bold.
        /// </summary>
        public const string EndBold = "</b>";

        /// <summary>
        /// The body tag to use to make text italic.
        /// </summary>
        public const string BeginItalic = "<i>";

        /// <summary>
        /// The body tag to use to stop making text italic.
        /// </summary>
        public const string EndItalic = "</i>";

        /// <summary>
        /// The body tag to use to make text white.
        /// </summary>
        public const string BeginWhite = "<color=white>";

        /// <summary>
        /// The body tag to use to make text error coloured.
        /// </summary>
        public const string BeginError = "<color=#FF4040>";

        /// <summary>
        /// The body tag to use to make text red.
        /// </summary>
        public const string BeginRed = "<color=#FF4040>";

        /// <summary>
        /// The body tag to use to make text yellow.
        /// </summary>
        public const string BeginYellow = "<color=yellow>";

        /// <summary>
        /// The body tag to use to make text green.
        /// </summary>
        public const string BeginGreen = "<color=green>";

        /// <summary>
        /// The body tag to use to make text blue.
        /// </summary>
        public const string BeginBlue = "<color=#00E0FF>";

        /// <summary>
        /// The body tag to use to make text grey.
        /// </summary>
        public const string BeginGrey = "<color=#BBBBBB>";

        /// <summary>
        /// The body tag to use to make text black.
        /// </summary>
        public const string BeginBlack = "<color=black>";

        /// <summary>
        /// The body tag to use to stop making text error coloured.
        /// </summary>
        public const string EndError = "</color>";

        /// <summary>
        /// The body tag to use to stop making text colored.
        /// </summary>
        public const string EndColour = "</color>";

        /// <summary>
        /// The body tag to make the next text SizeMedium size.
        /// </summary>
        public const string BeginMedium = "<size=100%>";

        /// <summary>
        /// The body tag to make the next text SizeLargest size.
        /// </summary>
        public const string BeginLargest = "<size=200%>";

        /// <summary>
        /// The body tag to make the next text SizeLarger size.
        /// </summary>
        public const string BeginLarger = "<size=140%>";

        /// <summary>
        /// The body tag to make the next text SizeLarge size.
        /// </summary>
        public const string BeginLarge = "<size=120%>";

        /// <summary>
        /// The body tag to make the next text Small size.
        /// </summary>
        public const string BeginSmall = "<size=80%>";

        /// <summary>
        /// The body tag to make the next text Smaller size.
        /// </summary>
        public const string BeginSmaller = "<size=60%>";
    }
}
