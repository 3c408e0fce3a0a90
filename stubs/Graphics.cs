// Stand-in for the XNA 3.1 drawing members that MonoGame (XNA 4.0) does not have: the fixed-function
// GraphicsDevice.RenderState, SpriteBlendMode, SaveStateMode and
// SpriteBatch.Begin(SpriteBlendMode, SpriteSortMode, SaveStateMode, Matrix), and Effect.Begin/End and
// EffectPass.Begin/End. Each such Begin hands MonoGame's Begin a BlendState and a DepthStencilState made
// from the render state set at that moment: AlphaBlend blends with the render state's SourceBlend and
// DestinationBlend (source-alpha / inverse-source-alpha unless the game sets others), Additive with the
// render state's SourceBlend and One. The hue-shift shader is missing, so the effect Begin/End calls do
// nothing and sprites are drawn as they are.
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend,
        Additive
    }

    public enum SaveStateMode
    {
        None
    }

    public class RenderState
    {
        public bool StencilEnable = false;
        public CompareFunction StencilFunction = CompareFunction.Always;
        public StencilOperation StencilPass = StencilOperation.Keep;
        public int ReferenceStencil = 0;
        public bool AlphaBlendEnable = true;
        public Blend SourceBlend = Blend.SourceAlpha;
        public Blend DestinationBlend = Blend.InverseSourceAlpha;
    }

    public static class XnaDrawingExtensions
    {
        static ConditionalWeakTable<GraphicsDevice, RenderState> renderStates = new ConditionalWeakTable<GraphicsDevice, RenderState>();

        extension(GraphicsDevice device)
        {
            public RenderState RenderState
            {
                get { return renderStates.GetOrCreateValue(device); }
            }
        }

        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            RenderState state = spriteBatch.GraphicsDevice.RenderState;

            BlendState blend = BlendState.Opaque;
            if (state.AlphaBlendEnable)
            {
                Blend destination = (blendMode == SpriteBlendMode.Additive) ? Blend.One : state.DestinationBlend;
                blend = new BlendState();
                blend.ColorSourceBlend = state.SourceBlend;
                blend.AlphaSourceBlend = state.SourceBlend;
                blend.ColorDestinationBlend = destination;
                blend.AlphaDestinationBlend = destination;
            }

            DepthStencilState depthStencil = new DepthStencilState();
            depthStencil.DepthBufferEnable = false;
            depthStencil.StencilEnable = state.StencilEnable;
            depthStencil.StencilFunction = state.StencilFunction;
            depthStencil.StencilPass = state.StencilPass;
            depthStencil.ReferenceStencil = state.ReferenceStencil;

            spriteBatch.Begin(sortMode, blend, null, depthStencil, null, null, transformMatrix);
        }

        public static void Begin(this Effect effect)
        {
        }

        public static void End(this Effect effect)
        {
        }

        public static void Begin(this EffectPass pass)
        {
        }

        public static void End(this EffectPass pass)
        {
        }
    }
}
