/*
 * Holds revision and build-date strings as compile-time constants.
 */
namespace Quaneno.Bin {
	class SVN_Revision {
		public const string Revision = "32966";
        public const string BuildDate = "250911";
    }
}
