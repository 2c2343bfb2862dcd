using System.Windows;

namespace VehicleDB
{
    public partial class App : Application
    {
    }
}
