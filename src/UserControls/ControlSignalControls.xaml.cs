/*
 * A WPF user control that forwards its UI changes to a host through three events. Slider moves and
 * button clicks raise an event carrying the x:Name of the control that fired it. Selecting an item
 * in either I2C rate combo box raises OnRateChanged with the matching I2CRate. The handlers do no
 * work of their own; they only relay to subscribers.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELDELIN.UserControls
{
    /// <summary>
    /// Interaction logic for ControlSignalControls.xaml
    /// </summary>
    public partial class ControlSignalControls : UserControl
    {
        /// <summary>
        /// Subscribers receive the sender's Name, so one handler can serve many sliders and tell
        /// them apart by name.
        /// </summary>
        public delegate void ControlSignalEventHandler(string name);
        public event ControlSignalEventHandler OnSignalChanged;

        public delegate void ControlSignalButtonRefreshEventHandler(string name);
        public event ControlSignalButtonRefreshEventHandler OnSignalRefreshed;

        public delegate void I2CRateChangeEventHandler(I2CRate rate);
        public event I2CRateChangeEventHandler OnRateChanged;

        public ControlSignalControls()
        {
            InitializeComponent();
        }

        private void s_lpWn_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The name comes from the cast sender, so this handler must be attached only to Slider
            // controls.
            Slider i = sender as Slider;
            OnSignalChanged?.Invoke(i.Name);
        }

        private void btn_getOSFP_RW_Click(object sender, RoutedEventArgs e)
        {
            // As with sliders, this handler must be wired only to Buttons, and the event carries
            // that Button's Name.
            Button i = sender as Button;
            OnSignalRefreshed?.Invoke(i.Name);
        }

        private void cb_i2cRate18_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maps positions 0 to 5 to the rates 10K through 400K. An index outside that range,
            // such as -1 when nothing is selected, keeps the 10K default and still raises
            // OnRateChanged.
            I2CRate rateSelected = I2CRate.I2C_10K;
            switch (cb_i2cRate18.SelectedIndex)
            {
                case 0:
                    rateSelected = I2CRate.I2C_10K;
                    break;
                case 1:
                    rateSelected = I2CRate.I2C_50K;
                    break;
                case 2:
                    rateSelected = I2CRate.I2C_100K;
                    break;
                case 3:
                    rateSelected = I2CRate.I2C_200K;
                    break;
                case 4:
                    rateSelected = I2CRate.I2C_300K;
                    break;
                case 5:
                    rateSelected = I2CRate.I2C_400K;
                    break;

            }
            OnRateChanged?.Invoke(rateSelected);
        }

        private void cb_i2cRate17_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This box has only two positions, where 0 gives 100K and 1 gives 400K. Any other
            // index falls back to the 100K default.
            I2CRate rateSelected = I2CRate.I2C_100K;
            switch (cb_i2cRate17.SelectedIndex)
            {
                case 0:
                    rateSelected = I2CRate.I2C_100K;
                    break;
                case 1:
                    rateSelected = I2CRate.I2C_400K;
                    break;
            }
            OnRateChanged?.Invoke(rateSelected);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
