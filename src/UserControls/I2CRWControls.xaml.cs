/*
 * Collects I2C read and write requests from text boxes, radio buttons and buttons, validates the
 * typed addresses, values and page numbers, and raises events carrying them. The control does no
 * bus I/O itself; handlers subscribed to its events do that. Multi-byte results show in a WinForms
 * DataGridView hosted in a WindowsFormsHost. The grid is bound to a copy of msaTableMultiRW, so
 * each cell edit is mirrored back into that table by the CellValueChanged handler, and the Save
 * button writes that table to a CSV file. The sequential-write checkbox sets a flag that the
 * multi-write event carries.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using System.IO;

namespace SELDELIN.UserControls
{
    /// <summary>
    /// Interaction logic for I2CRWControls.xaml
    /// </summary>
    public partial class I2CRWControls : UserControl
    {
        public I2CRWControls()
        {
            InitializeComponent();
            // The handler is attached in code because the grid is a WinForms control created here
            // rather than in XAML.
            msaGridMultiRW.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.msaGridMultiRW_CellValueChanged);
            // Columns must exist before the Copy below, because the grid takes its columns from
            // the copied table's schema.
            msaTableMultiRW.Columns.Clear();
            msaTableMultiRW.Columns.Add("Address");
            msaTableMultiRW.Columns.Add("Hex");
            msaTableMultiRW.Columns.Add("Binary");
            msaTableMultiRW.Columns.Add("ASCII");

            // Clearing the grid's own columns leaves only the columns generated from the bound
            // data source.
            msaGridMultiRW.Columns.Clear();
            // The grid edits this copy, not msaTableMultiRW itself. Without the CellValueChanged
            // mirroring, edits would never reach the table that Save writes.
            msaGridMultiRW.DataSource = msaTableMultiRW.Copy();
            wfh_MultiByteDisplay.Child = msaGridMultiRW;
        }

        /// <summary>
        /// Stays false until the sequential-write checkbox is clicked.
        /// </summary>
        private bool isSequential;
        public System.Windows.Forms.DataGridView msaGridMultiRW = new System.Windows.Forms.DataGridView();
        public DataTable msaTableMultiRW = new DataTable();

        /// <summary>
        /// Each event passes plain values to its subscribers, and each is raised with ?.Invoke, so
        /// nothing happens when no handler is attached.
        /// </summary>
        public delegate void MemoryPageChangedEventHandler(byte memPage);
        public event MemoryPageChangedEventHandler OnMemoryPageChange;
        public delegate void ReadValueEventHandler(byte address);
        public event ReadValueEventHandler OnReadTriggered;
        public delegate void WriteValueEventHandler(byte address, byte value);
        public event WriteValueEventHandler OnWriteTriggered;
        public delegate void ReadMultipleValueEventHandler(byte[] address);
        public event ReadMultipleValueEventHandler OnMultiReadTriggered;
        public delegate void WriteMultipleValueEventHandler(bool isSequential);
        public event WriteMultipleValueEventHandler OnMultiWriteTriggered;
        public delegate void RefreshEventHandler(byte address);
        public event RefreshEventHandler OnRefreshTriggered;


        private void b_RefreshRdWr_Click(object sender, RoutedEventArgs e)
        {
            // Always passes the fixed address 0x7F (127) rather than anything typed by the user.
            OnRefreshTriggered?.Invoke(0X7F);
        }

        public void msaGridMultiRW_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            // A row index equal to the table's row count means the user typed into the grid's
            // trailing new row. For example, with 3 rows an edit at index 3 first adds a fourth
            // row so the assignment below has a target.
            if (msaTableMultiRW.Rows.Count == e.RowIndex)
            {
                msaTableMultiRW.Rows.Add();
            }
            msaTableMultiRW.Rows[e.RowIndex][e.ColumnIndex] = msaGridMultiRW[e.ColumnIndex, e.RowIndex].Value.ToString();
        }

        /// <summary>
        /// Each fixed-page radio button raises its page number (0 to 3), disables custom page entry
        /// and restores the gray placeholder text.
        /// </summary>
        private void rb_UpperPage00_Checked(object sender, RoutedEventArgs e)
        {
            OnMemoryPageChange?.Invoke(0);
            tbox_pageNum.IsEnabled = false;
            btn_setPageNum.IsEnabled = false;
            tbox_pageNum.Text = "Please enter page number";
            tbox_pageNum.Foreground = System.Windows.Media.Brushes.Gray;
        }

        private void rb_UpperPage01_Checked(object sender, RoutedEventArgs e)
        {
            OnMemoryPageChange?.Invoke(1);
            tbox_pageNum.IsEnabled = false;
            btn_setPageNum.IsEnabled = false;
            tbox_pageNum.Text = "Please enter page number";
            tbox_pageNum.Foreground = System.Windows.Media.Brushes.Gray;
        }

        private void rb_UpperPage02_Checked(object sender, RoutedEventArgs e)
        {
            OnMemoryPageChange?.Invoke(2);

            tbox_pageNum.IsEnabled = false;
            btn_setPageNum.IsEnabled = false;
            tbox_pageNum.Text = "Please enter page number";
            tbox_pageNum.Foreground = System.Windows.Media.Brushes.Gray;
        }

        private void rb_UpperPage03_Checked(object sender, RoutedEventArgs e)
        {
            OnMemoryPageChange?.Invoke(3);
            tbox_pageNum.IsEnabled = false;
            btn_setPageNum.IsEnabled = false;
            tbox_pageNum.Text = "Please enter page number";
            tbox_pageNum.Foreground = System.Windows.Media.Brushes.Gray;
        }

        private void rb_none_Checked(object sender, RoutedEventArgs e)
        {
            // Choosing no fixed page clears the placeholder and enables typing a custom page
            // number.
            tbox_pageNum.IsEnabled = true;
            tbox_pageNum.Text = "";
            btn_setPageNum.IsEnabled = true;
        }

        private void tbox_pageNum_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only the exact placeholder text is cleared, so a number the user already typed
            // survives a refocus.
            if (tbox_pageNum.Text == "Please enter page number")
            {
                tbox_pageNum.Clear();
            }
            tbox_pageNum.Foreground = System.Windows.Media.Brushes.Black;
        }

        private void btn_setPageNum_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The text is read as decimal. "256" throws OverflowException and "" or "abc"
                // throws FormatException, and both show the same message.
                byte pageNum = Convert.ToByte(tbox_pageNum.Text);
                OnMemoryPageChange?.Invoke(pageNum);
            }
            catch (FormatException)
            {
                MessageBox.Show("Error: Page Number Required (0 to 255)");
            }
            catch (OverflowException)
            {
                MessageBox.Show("Error: Page Number Required (0 to 255)");
            }
        }

        private void b_ReadSingleByte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The address is decimal and is checked to 0 to 255 before the byte cast, so the
                // cast cannot wrap. Text too large for an int throws OverflowException instead.
                int Address = Convert.ToInt32(tb_ByteAddressDecimal.Text);
                if ((Address > 255) || (Address < 0))
                {
                    // Out-of-range input is cleared from the box, unlike a parse failure, which
                    // leaves the text in place.
                    tb_ByteAddressDecimal.Text = "";
                    MessageBox.Show("Error: Address Required (0 to 255)");
                }
                else
                {
                    OnReadTriggered?.Invoke((byte)Address);
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("Error: Address Required (0 to 255)");
            }
            catch (OverflowException)
            {
                MessageBox.Show("Error: Address Required (0 to 255)");
            }
        }

        private void b_WriteSingleByte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (tb_SingleByteHexadecimal.Text.Length < 1)
                {
                    MessageBox.Show("Error: Insufficient Data to Write");
                }
                else
                {
                    int Address = Convert.ToInt32(tb_ByteAddressDecimal.Text);

                    // The value is read as hex, with an optional 0x prefix, and then narrowed.
                    // "1A" gives 26, while "100" gives 256 and throws OverflowException in ToByte.
                    // Because this runs before the address range check, a bad value reports the
                    // combined message even when the address is also out of range.
                    byte Value = Convert.ToByte(Convert.ToUInt32(tb_SingleByteHexadecimal.Text, 16));

                    if ((Address > 255) || (Address < 0))
                    {
                        tb_ByteAddressDecimal.Text = "";
                        MessageBox.Show("Error: Address Required (0 to 255)");
                    }
                    else
                    {
                        OnWriteTriggered?.Invoke((byte)Address, Value);
                    }
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                MessageBox.Show("Error: Address (0 to 255) and Hex Value (00 to FF) Required");
            }
            catch (ArgumentException)
            {
                MessageBox.Show("Error: Address (0 to 255) and Hex Value (00 to FF) Required");
            }
            catch (FormatException)
            {
                MessageBox.Show("Error: Address (0 to 255) and Hex Value (00 to FF) Required");
            }
            catch (OverflowException)
            {
                MessageBox.Show("Error: Address (0 to 255) and Hex Value (00 to FF) Required");
            }
        }

        private void b_ReadMultiByte_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int start = Convert.ToInt32(tb_StartingAddressDecimal.Text);
                int end = Convert.ToInt32(tb_EndAddress.Text);
                // Each bound is checked separately. Start greater than end is passed on unchanged,
                // and out-of-range text is not cleared here.
                if ((start > 255) || (end > 255) || (start < 0) || (end < 0))
                {
                    MessageBox.Show("Error: Address Required (0 to 255)");
                }
                else
                {
                    // The event receives a two-element array holding the start address first and
                    // then the end address.
                    byte[] multiAddr = { (byte)start, (byte)end };
                    OnMultiReadTriggered?.Invoke(multiAddr);
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("Error: Address Required (0 to 255)");
            }
            catch (OverflowException)
            {
                MessageBox.Show("Error: Address Required (0 to 255)");
            }
        }

        private void b_WriteMultiByte_Click(object sender, RoutedEventArgs e)
        {
            // The event carries only the sequential flag, with no table data or addresses.
            OnMultiWriteTriggered?.Invoke(isSequential);
        }

        private void b_SaveMultiByte_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveDialog = new Microsoft.Win32.SaveFileDialog();

            saveDialog.DefaultExt = ".csv";
            saveDialog.Filter = "Comma Separated Values (.csv)|*.csv";
            if (saveDialog.ShowDialog() == true)
            {
                // Removing ".csv" and then appending it leaves exactly one extension. "log.csv"
                // becomes "log.csv" and "log" becomes "log.csv". FileMode.Create overwrites an
                // existing file, and ASCII encoding turns any non-ASCII character into '?'.
                StreamWriter stream = new StreamWriter(new FileStream(saveDialog.FileName.Replace(".csv", "") + ".csv", FileMode.Create, FileAccess.Write, FileShare.ReadWrite), System.Text.Encoding.ASCII);

                // The file starts with three lines, the current timestamp, a title and the column
                // header, followed by one line per row of msaTableMultiRW in column order.
                stream.WriteLine(DateTime.Now);
                stream.WriteLine("QSFP passive host: MultiByte Reading");
                stream.WriteLine("Address, Hex, Binary, ASCII");
                for (int i = 0; i < msaTableMultiRW.Rows.Count; i++)
                {
                    stream.WriteLine(String.Format("{0},{1},{2},{3}", msaTableMultiRW.Rows[i][0], msaTableMultiRW.Rows[i][1], msaTableMultiRW.Rows[i][2], msaTableMultiRW.Rows[i][3]));
                }
                stream.Flush();
                stream.Close();
            }
        }

        private void chb_sequWriteMulti_Click(object sender, RoutedEventArgs e)
        {
            // The flag is only updated by a click, so it stays at its default until the first
            // click.
            isSequential = chb_sequWriteMulti.IsChecked.Value;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

    }
}
