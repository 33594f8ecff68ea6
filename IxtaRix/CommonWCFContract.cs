/*
 * Declares the static class CommonWCFContract in LORVETRO.CommonWCF, which has no members.
 */
namespace LORVETRO.CommonWCF
{
    public static class CommonWCFContract
    {
    }
}
