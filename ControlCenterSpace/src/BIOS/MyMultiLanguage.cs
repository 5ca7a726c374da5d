/*
 * The window's language: Init reads the stored language setting (an LCID in GMRegisty.REG_MAIN.SYSTEM_LANGUAGE)
 * into m_Lang2, which callers compare only with simplified Chinese. m_LangPath names the ResourceDictionary of the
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
        }

        public static MyCountry m_Lang2 = MyCountry.C_ENGLISH;
        public static string m_LangPath = "Lang/en-US.xaml";

        public static void Init()
        {
            uint lcid = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.SYSTEM_LANGUAGE);
            m_Lang2 = lcid == GMCONST.ZH_CN ? MyCountry.C_CHINESE_PRC : MyCountry.C_ENGLISH;
            MyDebug.show(string.Format("MyMultiLanguage: LCID {0:X4}, {1}, {2}", lcid, m_Lang2, m_LangPath));
        }
    }
}
