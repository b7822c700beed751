// A namespace that one file imports but that holds none of the types it uses; it stays empty so
// that no name becomes ambiguous.
namespace PhysicsTest { }
