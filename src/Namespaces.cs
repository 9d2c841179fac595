// Namespaces the files import while nothing of theirs is used here: the in-house framework's and
// the renderer's common one.
namespace MelviFen
{
}

namespace MelviFen.Unity
{
}

namespace MelviFen.Mobage.UI
{
}

namespace BulkyPix.Common
{
}
