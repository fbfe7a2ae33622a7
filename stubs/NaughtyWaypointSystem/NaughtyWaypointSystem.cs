// Stand-in for the NaughtyWaypointSystem package: its namespace only.
namespace NaughtyWaypointSystem
{
    // Imported by Destructible_Bateren, which uses none of its types; a namespace needs a type to exist.
    internal static class WaypointNamespace
    {
    }
}
