using System.Windows;

namespace SELDELIN
{
    public class App : Application
    {
    }
}
