/*
 * Declares an empty Sounds class; Game1 creates one in Initialize.
 */
namespace AoS
{
    internal class Sounds
    {
        public Sounds()
        {
        }
    }
}
