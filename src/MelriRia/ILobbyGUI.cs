/*
 * Declares no members, so implementing it adds no obligations; it only names a type.
 */
namespace MelriRia {
	public interface ILobbyGUI {
	}
}
