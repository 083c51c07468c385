// Stand-in for the program's hidden strings (a.w). Each member returns an opaque token, its own
// member name, so tokens are distinct and stable; it decodes nothing and holds none of the text.
using System.Runtime.CompilerServices;

namespace a
{
    internal static class w
    {
        private static string Token([CallerMemberName] string name = "") => name;

        public static string 푤() => Token();
        public static string 푶퐵() => Token();
        public static string 푶퐿() => Token();
        public static string 푶푅() => Token();
        public static string 푶푉() => Token();
        public static string 푶푍() => Token();
        public static string 푶푏() => Token();
        public static string 푶푓() => Token();
        public static string 푶푔() => Token();
        public static string 푶푙() => Token();
        public static string 푶푞() => Token();
        public static string 푶푟() => Token();
        public static string 푶푠() => Token();
        public static string 푶푣() => Token();
        public static string 푶푥() => Token();
        public static string 푶푦() => Token();
        public static string 푶푨() => Token();
        public static string 푶푪() => Token();
        public static string 푶푬() => Token();
        public static string 푶푰() => Token();
        public static string 푶푱() => Token();
        public static string 푶푲() => Token();
        public static string 푶푹() => Token();
        public static string 푶푺() => Token();
        public static string 푶푼() => Token();
        public static string 푶푾() => Token();
        public static string 푶풃() => Token();
        public static string 푶풇() => Token();
        public static string 푶풉() => Token();
        public static string 푶풊() => Token();
        public static string 푶풌() => Token();
        public static string 푶풏() => Token();
        public static string 푶풐() => Token();
        public static string 푶풑() => Token();
        public static string 푶풓() => Token();
        public static string 푶풚() => Token();
        public static string 푶풟() => Token();
        public static string 푶풠() => Token();
        public static string 푶풡() => Token();
        public static string 푶풢() => Token();
        public static string 푶풤() => Token();
        public static string 푶풥() => Token();
        public static string 푶풪() => Token();
        public static string 푶풭() => Token();
        public static string 푶풯() => Token();
        public static string 푶풱() => Token();
        public static string 푻() => Token();
        public static string 풦() => Token();
    }
}
