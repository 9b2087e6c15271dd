// Stand-in for the NGraphics drawing library, which no registry serves here: only the two types
// that the canvas delegate of 003_SeldevelWebInterface names. Nothing calls a member of them.
namespace NGraphics
{
    public interface IImageCanvas
    {
    }

    public struct Size
    {
    }
}
