// Stand-in for what XNA 3.1's Microsoft.Xna.Framework.Graphics had and MonoGame lacks: the
// SpriteBlendMode / SaveStateMode pair and the SpriteBatch.Begin overload that took them.
// XNA 3.1 blending was not premultiplied, so AlphaBlend hands on to BlendState.NonPremultiplied.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    public static class SpriteBatchXna31
    {
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            BlendState blend = BlendState.NonPremultiplied;
            if (blendMode == SpriteBlendMode.Additive) blend = BlendState.Additive;
            if (blendMode == SpriteBlendMode.None) blend = BlendState.Opaque;
            spriteBatch.Begin(sortMode, blend);
        }
    }
}
