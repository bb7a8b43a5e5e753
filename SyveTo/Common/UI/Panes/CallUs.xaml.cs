/*
 * Backs a contact pane whose labels, when clicked, open their own text through the shell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SyveTo.Common.UI.Panes
{
    /// <summary>
    /// Interaction logic for CallUs.xaml
    /// </summary>
    public partial class CallUs : UserControl
    {
        public CallUs()
        {
            InitializeComponent();
        }
        static CallUs instance;
        /// <summary>
        /// Created on first access and shared afterward.
        /// </summary>
        public static CallUs Instance { get { return instance == null ? (instance = new CallUs()) : instance; } }


        private void lblEmail_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Starts the label text through the shell; any failure is swallowed.
                System.Diagnostics.Process.Start(sender.As<TextBlock>().Text);
            }
            catch { }
        }


        private void lblWebSite_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Adds the scheme so the bare address opens in the default browser.
            System.Diagnostics.Process.Start("http://" + sender.As<TextBlock>().Text);
        }



    }
}
