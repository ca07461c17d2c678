using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Font = System.Drawing.Font;

namespace Alviria.Revit.Utils 
{
    /// <summary>
    /// Static helpers that build the settings panel's WPF layout; each call creates new controls,
    /// and elements passed in get their Grid row and column attached properties overwritten.
    /// </summary>
    public class ManagePanelUtils
    {
        /// <summary>
        /// Sets the attached row and column before adding, so the child is placed in that cell;
        /// indices past the grid's definitions are clamped by WPF to the last row or column.
        /// </summary>
        public static void AddGridChild(Grid grid, UIElement uiElement, int row, int column)
        {
            Grid.SetRow(uiElement, row);
            Grid.SetColumn(uiElement, column);
            grid.Children.Add(uiElement);
        }

        /// <summary>
        /// Helper method for adding property into Grid, like property name in column 0 and property control on column 1
        /// </summary>
        /// <param name="target">Grid</param>
        /// <param name="propName">Property name in column 0</param>
        /// <param name="control">Property control to be added in column 1</param>
        public static void AddPropertyToGrid(Grid target, string propName, FrameworkElement control)
        {
            // The new row's index equals the count before adding it, e.g. 3 existing rows put the
            // label and control in row 3.
            int rowNum = target.RowDefinitions.Count;

            RowDefinition rowDef1 = new RowDefinition();
            // Fixed 21 px row gives one pixel above the 20 px label text box.
            rowDef1.Height = new GridLength(21);
            target.RowDefinitions.Add(rowDef1);

            // The label is a read-only, unfocusable text box rather than a TextBlock, so it keeps
            // the same border and height as the editable boxes beside it.
            TextBox textbox = CreateTextbox();
            textbox.Text = propName;
            textbox.IsReadOnly = true;
            textbox.IsReadOnlyCaretVisible = false;
            textbox.Focusable = false;
            // White selection brush on a white background hides any selection highlight in the
            // label.
            textbox.SelectionBrush = Brushes.White;
            textbox.VerticalContentAlignment = VerticalAlignment.Center;
            textbox.HorizontalContentAlignment = HorizontalAlignment.Left;
            textbox.Background = Brushes.White;

            // Both cells use column 0 and 1, so the target grid is expected to already define two
            // columns.
            Grid.SetRow(textbox, rowNum);
            Grid.SetRow(control, rowNum);
            Grid.SetColumn(textbox, 0);
            Grid.SetColumn(control, 1);
            target.Children.Add(textbox);
            target.Children.Add(control);
        }
        /// <summary>
        /// Makes Grid, that holds buttons in Row 0 starting from Column 0. Number of columns in grid equals to length of buttons array.
        /// </summary>
        /// <param name="buttons">Array of buttons to be placed into grid</param>
        /// <returns>Container Grid</returns>
        public static Grid CreateButtonsGrid(Button[] buttons)
        {
            // Rebuilt each call; a button already parented elsewhere cannot be added here without
            // first being removed.
            Grid grid = new Grid();

            //first row
            RowDefinition row1 = new RowDefinition();
            row1.Height = new GridLength(1, GridUnitType.Auto);
            grid.RowDefinitions.Add(row1);

            // One Auto-width column per button, so the grid is exactly as wide as the buttons; an
            // empty array yields a grid with one row and no children.
            for (int i = 0; i < buttons.Length; i++)
            {
                Button button = buttons[i];
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(1, GridUnitType.Auto);
                grid.ColumnDefinitions.Add(column);
                Grid.SetRow(button, 0);
                Grid.SetColumn(button, i);
                grid.Children.Add(button);
            }

            return grid;
        }
        /// <summary>
        /// Method for creating the one-line textbox, with white background, height 20 and different vertical and horizontal alignments
        /// </summary>
        /// <returns>TextBox obj</returns>
        public static TextBox CreateTextbox()
        {
            TextBox textBox1 = new TextBox();
            textBox1.Background = Brushes.White;
            textBox1.Height = 20;
            textBox1.VerticalContentAlignment = VerticalAlignment.Center;
            textBox1.HorizontalContentAlignment = HorizontalAlignment.Left;
            return textBox1;
        }
        /// <summary>
        /// Creates one-line textbox with "Open folders" button aside
        /// </summary>
        /// <returns>the StackPanle with textbox and buuton inside</returns>
        public static StackPanel CreateTextboxWithButton(TextBox textBox, Button button)
        {

            // create the layout
            Grid layoutGrid = new Grid();

            //configure the cell sizes
            RowDefinition rowDef = new RowDefinition();
            // 21 px row and 21 px second column give a square cell for the button, while the star
            // column lets the text box take the remaining width.
            rowDef.Height = new GridLength(21);
            layoutGrid.RowDefinitions.Add(rowDef);

            ColumnDefinition colDef1 = new ColumnDefinition();
            colDef1.Width = new GridLength(1, GridUnitType.Star);
            layoutGrid.ColumnDefinitions.Add(colDef1);

            ColumnDefinition colDef2 = new ColumnDefinition();
            colDef2.Width = new GridLength(21);
            layoutGrid.ColumnDefinitions.Add(colDef2);

            // place the child elements into the layout cells
            Grid.SetRow(textBox, 0);
            Grid.SetRow(button, 0);
            Grid.SetColumn(textBox, 0);
            Grid.SetColumn(button, 1);
            layoutGrid.Children.Add(textBox);
            layoutGrid.Children.Add(button);

            // The grid is wrapped in a StackPanel, so callers receive the panel, not the grid.
            StackPanel stackPanel = new StackPanel();
            stackPanel.Children.Add(layoutGrid);

            return stackPanel;
        }
        /// <summary>
        /// Creates one-line combobox with white background and height of 20.
        /// </summary>
        /// <returns>Combobox object</returns>
        public static ComboBox CreateCombobox()
        {
            ComboBox comboBox = new ComboBox();
            comboBox.Background = Brushes.White;
            comboBox.Height = 20;
            return comboBox;
        }
        public static ToolTip CreateTooltip(string text)
        {
            ToolTip tooltip = new ToolTip();
            tooltip.Content = text;
            return tooltip;
        }

        /// <summary>
        /// Creates system Image object, using provided BitmapImage as source, confugures size and vertical/horisontal alignment
        /// </summary>
        /// <param name="source">BitmapImage object, containing image as source to a system image</param>
        /// <returns>Ready System.Windows.Controls.Image object</returns>
        public static System.Windows.Controls.Image CreateImage(BitmapImage source)
        {
            // Fixed 22 x 22 size overrides the bitmap's own pixel size.
            System.Windows.Controls.Image image = new System.Windows.Controls.Image();
            image.Source = source;
            image.Height = 22;
            image.Width = 22;
            image.VerticalAlignment = VerticalAlignment.Center;
            image.HorizontalAlignment = HorizontalAlignment.Center;
            return image;
        }
        /// <summary>
        /// Simple method for creation of BitmapImage with image stream as parameter
        /// </summary>
        /// <param name="bitmapImageStream">isolated storage stream, where png images are stored</param>
        /// <returns></returns>
        public static BitmapImage CreateBitmapImageInstance(System.IO.Stream bitmapImageStream)
        {
            // Only StreamSource is set between BeginInit and EndInit; without OnLoad cache option
            // the stream may be read after this returns, so callers should keep it open until the
            // image is used.
            BitmapImage bitmapImage = new BitmapImage();

            bitmapImage.BeginInit();
            bitmapImage.StreamSource = bitmapImageStream;
            bitmapImage.EndInit();

            return bitmapImage;
        }
    }
}
