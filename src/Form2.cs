using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace ElviTor
{
    /// <summary>
    /// Firmware update window: chooses port and hex file and shows the Bootloader's progress.
    /// </summary>
    public partial class Form2 : Form
    {
        public Form2()
        {
            InitializeComponent();
            comboBoxPort.Items.AddRange(SerialPort.GetPortNames());
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
                textBoxHexfile.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Program() leaves the port open after a failure, so an open port is used again.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            if (!serialPort1.IsOpen)
            {
                try
                {
                    serialPort1.PortName = comboBoxPort.Text;
                    serialPort1.Open();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            new Bootloader(serialPort1, textBoxHexfile.Text, this).Program();
        }

        public void SetStatusText(string text)
        {
            labelStatus.Text = text;
            labelStatus.Refresh();
        }

        public void SetProgressBarMax(int max)
        {
            progressBar1.Maximum = max;
        }

        /// <summary>
        /// Program()'s arithmetic can pass the maximum; the bar then stays full.
        /// </summary>
        public void UpdateProgressBar(int value)
        {
            progressBar1.Value = Math.Min(value, progressBar1.Maximum);
            progressBar1.Refresh();
        }
    }
}
