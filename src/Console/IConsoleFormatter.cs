/*
 * Declares text-styling helpers for console output. Each takes a string and returns a string, so
 * calls can nest, as in Bold(Red(text)).
 */
namespace Scaffold.Console {
    public interface IConsoleFormatter {
        string Success(string text);
		string Error(string text);

        string Bold(string text);
        string Italic(string text);
        string White(string text);
        string Red(string text);
        string Green(string text);
        string Yellow(string text);
        string Blue(string text);
        string Magenta(string text);
        string Grey(string text);
        string Large(string text);
        string Small(string text);
    }
}
