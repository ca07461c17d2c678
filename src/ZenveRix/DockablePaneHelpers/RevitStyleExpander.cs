/*
 * Builds a collapsible section as a StackPanel whose first child is a light gray header row, 27
 * units tall, with the title on the left and an arrow image on the right. Clicking the header
 * switches the panel's Height between the header's height, which clips anything stacked below the
 * header, and NaN, which lets the panel size to its children again. The arrow follows the state:
 * up when open and down when collapsed. SetTitle replaces the header text at any time.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Input;
using ZenveRix.FishEye.SunPath;
using ZenveRix.Utils;

namespace ZenveRix.DockablePaneHelpers
{
    class RevitStyleExpander : StackPanel
    {
        /// <summary>
        /// Supplied by the caller and only swapped into m_HeaderImage: the up arrow marks the open
        /// state and the down arrow the collapsed one.
        /// </summary>
        private BitmapImage m_ArrowUpBitmapImage;
        private BitmapImage m_ArrowDownBitmapImage;

        private Grid m_Header = null;
        private Image m_HeaderToggleButton = null;
        private Label m_HeaderName = null;
        private Image m_HeaderImage = null;

        /// <summary>
        /// The section starts open: Height is left unset and the header shows the up arrow.
        /// </summary>
        public RevitStyleExpander(string title, BitmapImage arrowUpBitmapImage, BitmapImage arrowDownBitmapImage)
        {
            m_ArrowUpBitmapImage = arrowUpBitmapImage;
            m_ArrowDownBitmapImage = arrowDownBitmapImage;

            // Header
            m_Header = new Grid();
            m_HeaderToggleButton = new Image();
            m_HeaderName = new Label();
            m_HeaderImage = new Image();

            // Define the columns and rows within the grid
            m_Header.ColumnDefinitions.Add(new ColumnDefinition());
            m_Header.ColumnDefinitions.Add(new ColumnDefinition());
            m_Header.RowDefinitions.Add(new RowDefinition());

            // The click handler compares the panel's Height with this value to tell which state it
            // is in.
            m_Header.Height = 27;
            m_Header.Background = new SolidColorBrush(Colors.LightGray);
            // The handler is attached to the header grid alone, so only clicks on the header row
            // toggle the section.
            m_Header.MouseLeftButtonUp += new MouseButtonEventHandler(OnMouseLeftButtonUp);

            m_HeaderName.VerticalAlignment = VerticalAlignment.Center;
            m_HeaderName.HorizontalAlignment = HorizontalAlignment.Left;
            m_HeaderName.Content = title;
            Grid.SetRow(m_HeaderName, 0);
            Grid.SetColumn(m_HeaderName, 0);
            m_Header.Children.Add(m_HeaderName);
            
            m_HeaderImage.Source = m_ArrowUpBitmapImage;
            m_HeaderImage.Height = 18;
            m_HeaderImage.Width = 12;
            m_HeaderImage.VerticalAlignment = VerticalAlignment.Center;
            m_HeaderImage.HorizontalAlignment = HorizontalAlignment.Right;
            m_HeaderImage.Margin = new Thickness(0,0,4,0);
            Grid.SetRow(m_HeaderImage, 0);
            Grid.SetColumn(m_HeaderImage, 1);
            m_Header.Children.Add(m_HeaderImage);
            
            // Finish up
            Children.Add(m_Header);
        }

        public void SetTitle(string content)
        {
            m_HeaderName.Content = content;
        }

        private void ChangeHeaderImage(bool expanded)
        {
            if (expanded == true)
            {
                m_HeaderImage.Source = m_ArrowUpBitmapImage;
            }
            else
            {
                m_HeaderImage.Source = m_ArrowDownBitmapImage;
            }
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Example: a new section has Height NaN, and NaN != 27 is true, so the first click
                // collapses it to 27. The second click finds 27 == 27 and opens it again.
                if (this.Height != m_Header.Height)
                {
                    Height = m_Header.Height;
                    ChangeHeaderImage(false);
                }
                else
                {
                    // Height was pinned to the header, so it is unset again and the section
                    // takes its content's natural size.
                    Height = double.NaN;
                    ChangeHeaderImage(true);
                }
            }
            catch (Exception exception)
            {
                // Any failure is shown to the user and logged under code P100. The section then
                // stays in whatever state was reached.
                string errorCode = "P100";
                MessageBoxUtils.ShowMessageBox(exception.Message, errorCode);
                Logger.Instance.Print(exception.Message, errorCode);
            }
        }
    }
}
