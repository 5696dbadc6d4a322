// Stand-ins for the BitStrap and Bolt libraries: the game imports their namespaces and calls
// nothing in them.
namespace BitStrap
{
}

namespace Bolt
{
}
