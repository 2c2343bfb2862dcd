using System.Windows;

namespace Apps
{
    public partial class App : Application
    {
    }
}
