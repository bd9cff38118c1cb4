/*
 * Log categories numbered from Verbose at 0 to Exception at 6, so they can be compared as
 * integers.
 */
namespace Scaffold {
	public enum LogTypes : int {
		Verbose = 0,
		Message = 1,
		Important = 2,
		Warning = 3,
		Error = 4,
		AssertFail = 5,
		Exception = 6,
	}
}
