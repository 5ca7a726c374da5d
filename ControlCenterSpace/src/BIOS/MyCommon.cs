/*
 * The program's one wrapper of the native helper library (MyQQ_IO), released when the window closes.
 */
namespace ControlCenterSpace.BIOS
{
    public static class MyCommon
    {
        public static MyQQ_IO m_sub_dll = new MyQQ_IO();
    }
}
