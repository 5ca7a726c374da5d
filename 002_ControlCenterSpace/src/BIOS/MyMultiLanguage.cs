/*
 * The window's language: Init reads the stored language setting (an LCID in GMRegisty.REG_MAIN.SYSTEM_LANGUAGE,
 * one of GMCONST's, anything else is English) into m_Lang2. m_LangPath names the ResourceDictionary of the
 * window's texts for Application.LoadComponent; one dictionary ships, English, and every language uses it.
 */
namespace ControlCenterSpace.BIOS
{
    public static class MyMultiLanguage
    {
        public enum MyCountry
        {
            C_ENGLISH,
            C_CHINESE_PRC,
            C_CHINESE_TW,
            C_KOREAN,
            C_RUSSIAN,
            C_TURKISH,
        }

        public static MyCountry m_Lang2 = MyCountry.C_ENGLISH;
        public static string m_LangPath = "Lang/en-US.xaml";

        public static void Init()
        {
            uint lcid = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE);
            switch (lcid)
            {
                case GMCONST.ZH_CN: m_Lang2 = MyCountry.C_CHINESE_PRC; break;
                case GMCONST.ZH_TW: m_Lang2 = MyCountry.C_CHINESE_TW; break;
                case GMCONST.KO_KR: m_Lang2 = MyCountry.C_KOREAN; break;
                case GMCONST.RU_RU: m_Lang2 = MyCountry.C_RUSSIAN; break;
                case GMCONST.TR_TU: m_Lang2 = MyCountry.C_TURKISH; break;
                default: m_Lang2 = MyCountry.C_ENGLISH; break;
            }
            MyDebug.show(string.Format("MyMultiLanguage: LCID {0:X4}, {1}, {2}", lcid, m_Lang2, m_LangPath));
        }
    }
}
