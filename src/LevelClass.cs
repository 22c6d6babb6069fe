/*
 * Declares an empty LevelClass with only a parameterless constructor.
 */
namespace AoS
{
    internal class LevelClass
    {
        public LevelClass()
        {
        }
    }
}
