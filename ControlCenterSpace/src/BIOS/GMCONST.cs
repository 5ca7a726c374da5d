/*
 * Windows language ids (LCIDs) of the languages the window's messages are written in; the stored language
 * setting (GMRegisty.REG_MAIN.SYSTEM_LANGUAGE) holds one of them.
 */
namespace ControlCenterSpace
{
    public static class GMCONST
    {
        public const uint ZH_CN = 0x0804;
        public const uint ZH_TW = 0x0404;
        public const uint KO_KR = 0x0412;
        public const uint RU_RU = 0x0419;
        public const uint TR_TU = 0x041F;
    }
}
