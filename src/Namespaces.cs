// Namespaces that files of the game import but that hold no types.
namespace MelriRia.UI {
}

namespace MelriRia.State {
}

namespace GameView {
}

namespace Dependencies.SmartLocalization {
}
