namespace ControlCenterSpace
{
     public partial class App : System.Windows.Application
    {
    }
}
