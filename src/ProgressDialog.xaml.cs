/*
 * Progress window whose write-only properties push text and a value into its label and bar, and
 * whose Cancel event fires both when the Cancel button is clicked and when the window closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : Window
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }

        public string ProgressText
        {
            set { lblProgress.Content = value; }
        }
        public int ProgressValue
        {
            set { progressBar.Value = value; }
        }

        /// <summary>
        /// Starts as an empty handler, so raising it needs no null check even with no subscribers.
        /// </summary>
        event EventHandler _cancel = (d, e) => { };
        public event EventHandler Cancel
        {
            add { _cancel += value; }
            remove { _cancel -= value; }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _cancel(sender, e);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            _cancel(sender, e);
        }
    }
}
