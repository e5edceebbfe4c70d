// Stands in for the ad SDK's namespaces med and med.advertise: the game's scripts only have `using`
// lines for them, and an empty namespace declaration is enough for those to compile.
namespace med { }
namespace med.advertise { }
