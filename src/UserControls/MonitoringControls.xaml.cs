using System;
using System.Windows.Controls;

namespace SELDELIN.UserControls
{
    public partial class MonitoringControls : UserControl
    {
        public Action OnRefreshPressed;     //events to be received within the forms through which the interface is accessed
        public Action OnRefreshMCBPressed;

        public MonitoringControls() =>
            InitializeComponent();

        private void btn_refresh_Click(object sender, System.Windows.RoutedEventArgs e) =>
            OnRefreshPressed?.Invoke();

        private void btn_refreshMCBMonitor_Click(object sender, System.Windows.RoutedEventArgs e) =>
            OnRefreshMCBPressed?.Invoke();
    }
}
