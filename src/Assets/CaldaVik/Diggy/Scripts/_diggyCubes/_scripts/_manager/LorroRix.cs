// The LorroRix core library's namespaces, named by DCBoardSwitchAnimation.
namespace LorroRix.Core
{
}

namespace LorroRix.Core.Enums
{
}

namespace LorroRix.Core.Events
{
}
