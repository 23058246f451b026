/*
 * Two integer-backed enums, one for log severity levels and one for log output destinations.
 */
namespace Obberel {
	public enum DEBUG_LOG_LEVEL : int {
		VERBOSE = 0,
		INFO = 1,
		WARN = 2,
		ERROR = 3,
	}

	public enum DEBUG_LOG_MODE : int {
		OFF = 0,
		LOGCAT = 1,
		FILE = 2,
		ALL = 3,
	}
}
