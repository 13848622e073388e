/*
 * Exposes a read-only M5XFile for types that supply one.
 */
namespace Quaneno.Md2FileConverter {
	public interface IM5XFileProvider {
		M5XFile M5XFile { get; }
	}
}
