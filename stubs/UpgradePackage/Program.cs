// Stand-in for the add-in's upgrade package, the maker's installer, which can't be had here. The cloud
// drive's stand-in serves it to older clients; Ribbon.ShowUpgrade downloads it and starts it. It installs
// nothing: it only says that it was started.
using System.Windows.Forms;

namespace UpgradePackage
{
    internal static class Program
    {
        private static void Main()
        {
            MessageBox.Show("升级包（替身）已启动，未安装任何内容。", "升级");
        }
    }
}
