// Stand-in for the program's hidden string tables (aoa.StringTable, ja.xx, FreeModeText). The real
// tables hold the program's own texts in hidden form; here nothing is decoded and no plain text takes
// their place: each accessor returns its own name.
namespace aoa
{
    public static class StringTable
    {
        public static string Z() { return nameof(Z); }
        public static string BD() { return nameof(BD); }
        public static string Bd() { return nameof(Bd); }
        public static string BE() { return nameof(BE); }
        public static string aE() { return nameof(aE); }
        public static string Be() { return nameof(Be); }
        public static string BF() { return nameof(BF); }
        public static string Bf() { return nameof(Bf); }
        public static string BG() { return nameof(BG); }
        public static string Bg() { return nameof(Bg); }
        public static string ac() { return nameof(ac); }
        public static string BH() { return nameof(BH); }
        public static string p() { return nameof(p); }
        public static string Bh() { return nameof(Bh); }
        public static string BI() { return nameof(BI); }
        public static string Bi() { return nameof(Bi); }
        public static string BJ() { return nameof(BJ); }
        public static string Bj() { return nameof(Bj); }
        public static string BK() { return nameof(BK); }
        public static string Bk() { return nameof(Bk); }
        public static string BL() { return nameof(BL); }
        public static string Bl() { return nameof(Bl); }
        public static string cW() { return nameof(cW); }
    }
}

namespace ja
{
    public static class xx
    {
        public static string aP() { return nameof(aP); }
        public static string ap() { return nameof(ap); }
    }
}

namespace LocalizationResources
{
    public static class FreeModeText
    {
        public static string J() { return nameof(J); }
    }
}
