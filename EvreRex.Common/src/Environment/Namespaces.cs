// Namespaces that WinCESettings.cs imports; the parts place their types in them.
namespace EvreRex.Common.WinCE.Native
{
}

namespace EvreRex.Common.WinCE.Tools
{
}

namespace EvreRex.Common.Tools
{
}
