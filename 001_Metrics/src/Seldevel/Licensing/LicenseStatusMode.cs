/*
 * Names the two license states: licensed, or the free mode.
 */
namespace Seldevel.Licensing
{
    public enum LicenseStatusMode
    {
        Licensed,
        Free
    }
}
