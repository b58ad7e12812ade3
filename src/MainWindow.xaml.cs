/*
 * Code-behind for the setup wizard window. It loads the embedded SQL Server license RTF into the
 * EULA box when that box loads, and keeps the Next button disabled until the accept radio button
 * is checked. It can print a copy of the license, and it keeps the instance name within sixteen
 * characters with a gray default. PasswordHelper supplies attached properties that copy a
 * PasswordBox's text to and from a bindable Password value, using a flag and handler detachment so
 * that the two directions do not feed each other.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Agilent.Jalnezo.SQLServerInstallWrapper
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// RichTextBox_Loaded prefixes this name with the assembly's resource namespace to find the
        /// embedded stream.
        /// </summary>
        public const string SQLServerEulaFILE = "SQLServer2012Eula.rtf";

        public MainWindow()
        {
            InitializeComponent();

            btn2Next.IsEnabled = false;
        }

        public MainWindowViewModel ViewModel
        {
            // The getter yields null when DataContext is not a MainWindowViewModel, and
            // InstanceName_TextChanged reads it without a check, so the view model must be set
            // before the instance name text changes.
            private get { return DataContext as MainWindowViewModel; }
            set { DataContext = value; }
        }

        private void RichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // If the resource is absent the stream is null and the Load below throws, which
                // lands in the catch.
                var stream = assembly.GetManifestResourceStream("Agilent.Jalnezo.SQLServerInstallWrapper.Resources." + SQLServerEulaFILE);
                TextRange range = new TextRange(rtbxEula.Document.ContentStart, rtbxEula.Document.ContentEnd);
                range.Load(stream, DataFormats.Rtf);
                stream.Close();
            }
            catch (Exception ex)
            {
                // Any failure to read or parse the license ends the program: both branches shut
                // down whatever the message box returns.
                MessageBoxResult result = MessageBox.Show("The SQL Server 2012 license agreement cannot be found!",
                                                          "SQL Server 2012 Setup", MessageBoxButton.OK, MessageBoxImage.Error);
                if (result == MessageBoxResult.OK)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    Application.Current.Shutdown();
                }

            }
        }

        private void radioAccept_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while InitializeComponent is still applying XAML, before btn2Next
            // is connected, hence the null check.
            if (btn2Next != null)
                btn2Next.IsEnabled = true;
        }

        private void radioReject_Checked(object sender, RoutedEventArgs e)
        {
            if (btn2Next != null)
                btn2Next.IsEnabled = false;
        }

        private void btn6Finish_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void btn4Install_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
                // The license is serialized to XAML in memory and reloaded into a fresh
                // FlowDocument, so the page size and padding set for printing change only the
                // copy, not the document on screen.
                var range = new TextRange(rtbxEula.Document.ContentStart, rtbxEula.Document.ContentEnd);
                var mem = new MemoryStream();
                range.Save(mem, DataFormats.Xaml);
                // Rewinding is required because after Save the position is at the end, and Load
                // would read nothing.
                mem.Position = 0;

                FlowDocument doc = new FlowDocument();
                var docRange = new TextRange(doc.ContentStart, doc.ContentEnd);
                docRange.Load(mem, DataFormats.Xaml);

                System.Printing.PrintDocumentImageableArea area = null;
                // Opens the print dialog; if the user cancels, area stays null and nothing is
                // printed.
                var writer = System.Printing.PrintQueue.CreateXpsDocumentWriter(ref area);
                if (writer != null && area != null)
                {
                    var paginator = ((IDocumentPaginatorSource)doc).DocumentPaginator;
                    paginator.PageSize = new Size(area.MediaSizeWidth, area.MediaSizeHeight);
                    var margin = doc.PagePadding;
                    // Each side uses the larger of the document's padding and the printer's
                    // non-printable margin; for example, media width 816, origin 48 and extent 720
                    // give a right margin of 816 - (48 + 720) = 48.
                    doc.PagePadding = new Thickness(Math.Max(area.OriginWidth, margin.Left), Math.Max(area.OriginHeight, margin.Top), Math.Max(area.MediaSizeWidth - (area.OriginWidth + area.ExtentWidth), margin.Right),
                        Math.Max(area.MediaSizeHeight - (area.OriginHeight + area.ExtentHeight), margin.Bottom));
                    // An infinite column width keeps the text in one column across the page
                    // instead of several narrow ones.
                    doc.ColumnWidth = double.PositiveInfinity;
                    writer.Write(paginator);
                }
        }

        private void InstanceName_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Selecting everything on mouse capture lets a click replace the whole current name,
            // such as the gray default.
            newInstanceNameTextBox.SelectAll();
        }

        private void InstanceName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An emptied name is put back to the default AriaDatabase and shown in gray.
            if (String.IsNullOrEmpty(ViewModel.InstanceName))
            {
                ViewModel.InstanceName = "AriaDatabase";
                newInstanceNameTextBox.Foreground = Brushes.Gray;
            }
            else if (!String.IsNullOrEmpty(ViewModel.InstanceName) && ViewModel.InstanceName == "AriaDatabase")
            {
                newInstanceNameTextBox.Foreground = Brushes.Gray;
            }
            else if (!String.IsNullOrEmpty(ViewModel.InstanceName) && newInstanceNameTextBox.Text.Length < 17)
            {
                // A user-entered name of at most 16 characters is shown in black.
                newInstanceNameTextBox.Foreground = Brushes.Black;
            }
            else if (newInstanceNameTextBox.Text.Length > 16)
            {
                // Longer input is cut to 16 characters and the caret is moved to the end; for
                // example, typing a 17th character after "ABCDEFGHIJKLMNOP" leaves
                // "ABCDEFGHIJKLMNOP".
                ViewModel.InstanceName = newInstanceNameTextBox.Text.Substring(0, 16);
                newInstanceNameTextBox.Select(16, 0);
            }
            else
            {
                ViewModel.InstanceName = newInstanceNameTextBox.Text;
            }
        }
    }

    /// <summary>
    /// Lets a PasswordBox's text take part in data binding, since PasswordBox.Password itself is
    /// not a dependency property. Setting BindPassword to true subscribes to PasswordChanged; after
    /// that, edits in the box flow to the attached Password value, and changes to that value are
    /// written into the box.
    /// </summary>
    public static class PasswordHelper
    {
        /// <summary>
        /// Bindable copy of the password; each change runs OnPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty Password = DependencyProperty.RegisterAttached("Password",
            typeof(string), typeof(PasswordHelper), new PropertyMetadata(string.Empty, OnPasswordChanged));

        public static readonly DependencyProperty BindPassword = DependencyProperty.RegisterAttached("BindPassword",
            typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false, OnBindPasswordChanged));

        /// <summary>
        /// True only while HandlePasswordChanged copies the box's text outward, so
        /// OnPasswordChanged knows not to write the same text back into the box.
        /// </summary>
        private static readonly DependencyProperty UpdatingPassword = DependencyProperty.RegisterAttached("UpdatingPassword",
            typeof(bool), typeof(PasswordHelper), new PropertyMetadata(false));

        private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pass = d as PasswordBox;
            if (d == null || !GetBindPassword(d))
            {
                return;
            }

            // The handler is detached around the write so that setting pass.Password does not
            // raise PasswordChanged and loop back into the attached property.
            pass.PasswordChanged -= HandlePasswordChanged;

            string newPassword = (string)e.NewValue;

            if (!GetUpdatingPassword(pass))
            {
                pass.Password = newPassword;
            }

            pass.PasswordChanged += HandlePasswordChanged;
        }

        private static void OnBindPasswordChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            var pass = dp as PasswordBox;

            if (pass == null)
            {
                return;
            }

            bool oldBind = (bool)e.OldValue;
            bool newBind = (bool)e.NewValue;

            // Detaching for the old value before attaching for the new one keeps at most one
            // subscription from this helper as binding is toggled.
            if (oldBind)
            {
                pass.PasswordChanged -= HandlePasswordChanged;
            }

            if (newBind)
            {
                pass.PasswordChanged += HandlePasswordChanged;
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
        {
            var pass = sender as PasswordBox;

            // The flag brackets SetPassword, during which OnPasswordChanged runs synchronously and
            // skips writing to the box.
            SetUpdatingPassword(pass, true);
            SetPassword(pass, pass.Password);
            SetUpdatingPassword(pass, false);
        }

        public static void SetBindPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(BindPassword, value);
        }

        public static bool GetBindPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(BindPassword);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string)dp.GetValue(Password);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(Password, value);
        }

        private static bool GetUpdatingPassword(DependencyObject dp)
        {
            return (bool)dp.GetValue(UpdatingPassword);
        }

        private static void SetUpdatingPassword(DependencyObject dp, bool value)
        {
            dp.SetValue(UpdatingPassword, value);
        }
    }
}
