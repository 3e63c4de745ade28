// The game's own namespace, which the generated rows import.
namespace GaroudaPinPin
{
}
