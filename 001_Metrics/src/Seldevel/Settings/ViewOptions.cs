namespace Seldevel.Settings
{
    /// <summary>
    /// How a graph is viewed; a tracker keeps it for its graph.
    /// </summary>
    public class ViewOptions
    {
    }

    /// <summary>
    /// How a graph is drawn; BuildAxis takes it beside the height.
    /// </summary>
    public class DisplaySettings
    {
    }
}
