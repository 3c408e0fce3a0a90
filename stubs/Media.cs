// Stand-in for XNA's music visualisation (VisualizationData and MediaPlayer.GetVisualizationData).
// MonoGame gives no spectrum of the playing song, so it reports no frequency data.
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Media
{
    public class VisualizationData
    {
        public ReadOnlyCollection<float> Frequencies { get; } = new ReadOnlyCollection<float>(new float[0]);
    }

    public static class XnaVisualizationExtensions
    {
        extension(MediaPlayer)
        {
            public static void GetVisualizationData(VisualizationData visualizationData)
            {
            }
        }
    }
}
