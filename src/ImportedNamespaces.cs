// Namespaces that some files import but that hold none of the types they use; they stay empty so
// that no name becomes ambiguous.
namespace AvatarCustomAnimation { }
namespace Microsoft.Xna.Framework.Avatar { }
namespace PhysicsTest { }
