// Stand-ins for the BitStrap and Bolt libraries: the game imports their namespaces and calls
// nothing in them. A namespace exists only with a type in it, hence the empty markers.
namespace BitStrap
{
    internal static class Namespace
    {
    }
}

namespace Bolt
{
    internal static class Namespace
    {
    }
}
