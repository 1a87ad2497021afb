// Namespaces that main-game files import; no type of them is used.
namespace P31.ObjectBasedStates
{
}

namespace P31.MeteorRush.Data.Level
{
}
