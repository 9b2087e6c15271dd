// Stand-in for the program's licence service. No licence key exists here and none is accepted:
// every check refuses, so the program always runs in free mode.
namespace Seldevel.Licensing
{
    public class LicenseManager
    {
        public bool IsFreeMode()
        {
            return true;
        }
    }
}
