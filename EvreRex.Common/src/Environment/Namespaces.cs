// Namespaces that WinCESettings.cs imports. The two WinCE ones hold no types; EvreRex.Common.Tools
// holds AssemblyHelper.
namespace EvreRex.Common.WinCE.Native
{
}

namespace EvreRex.Common.WinCE.Tools
{
}

namespace EvreRex.Common.Tools
{
}
