// Stand-in: XNA's Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in and gamer
// profiles) has no MonoGame counterpart. The game only names it in `using` lines and calls
// nothing from it, so the namespace stands here empty.
namespace Microsoft.Xna.Framework.GamerServices
{
}
