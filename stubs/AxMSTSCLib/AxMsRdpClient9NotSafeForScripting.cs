// Stand-in for the wrapper of Microsoft's Remote Desktop client ActiveX control, a Windows host
// component that can't be had here. It holds only the members RemoteDesktopGridForm calls, opens
// no session, and shows the server, port and user it was asked to connect to and whether Connect
// was called.
using System.Windows.Forms;

namespace AxMSTSCLib
{
    public class AxMsRdpClient9NotSafeForScripting : Label
    {
        public AxMsRdpClient9NotSafeForScripting()
        {
            TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            AdvancedSettings9 = new RdpAdvancedSettings();
        }

        public string Server { get; set; } = "";
        public string UserName { get; set; } = "";
        public string Domain { get; set; } = "";
        public RdpAdvancedSettings AdvancedSettings9 { get; }
        /// <summary>1 once Connect was called, 0 before it and after Disconnect.</summary>
        public short Connected { get; private set; }

        public void Connect() { Connected = 1; ShowState("Connect called"); }

        public void Disconnect() { Connected = 0; ShowState("disconnected"); }

        private void ShowState(string state) =>
            Text = $"{Server}:{AdvancedSettings9.RDPPort}\n{Domain}{(Domain == "" ? "" : "\\")}{UserName}\n{state}";
    }

    public class RdpAdvancedSettings
    {
        public int RDPPort { get; set; } = 3389;
        public string ClearTextPassword { get; set; } = "";
    }
}
