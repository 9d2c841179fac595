// Namespaces of the in-house framework that the files import; nothing of theirs is used here.
namespace MelviFen
{
}

namespace MelviFen.Unity
{
}

namespace MelviFen.Mobage.UI
{
}
