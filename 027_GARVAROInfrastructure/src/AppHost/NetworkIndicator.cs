using System.Windows.Forms;

namespace GARVARO.Infrastructure.AppHost
{
    /// <summary> Shows the user that the program waits on the network, as the wait cursor. </summary>
    public static class NetworkIndicator
    {
        public static void ShowDefault(bool waitCursor)
        {
            if (waitCursor) Application.UseWaitCursor = true;
        }

        public static void HideAll()
        {
            Application.UseWaitCursor = false;
        }
    }
}
