// The game's own namespaces that files name only in using lines; nothing inside them is used.
namespace cpFunc.exData { }
namespace DebugProxy { }
namespace UI.Popup { }
namespace csCommon { }
namespace ConstValue { }
namespace ConstParameter { }
namespace Constants { }
namespace TrickyUIGrid { }
namespace Connect.Six { }
namespace Network { }
namespace Scm.Common.GameParameter { }
