using System;
using System.Windows.Forms;

namespace ElviTor
{
    /// <summary>
    /// Main window: the device and sensor table and the way to the firmware update.
    /// </summary>
    public partial class Form1 : Form
    {
        Configs configs = new Configs();

        public Form1()
        {
            InitializeComponent();
            // Slot 0 stays empty, so the list starts at entry 1.
            for (int i = 1; i < configs.count; i++)
            {
                comboBoxConfig.Items.Add(configs.GetName(i));
            }
            comboBoxConfig.SelectedIndex = 0;
        }

        private void comboBoxConfig_SelectedIndexChanged(object sender, EventArgs e)
        {
            int cnr = configs.GetCnr((string)comboBoxConfig.SelectedItem);
            labelConfig.Text = "Out type: " + configs.GetOutType(cnr) + "    Min. version: " + configs.GetMinVersion(cnr);
        }

        private void buttonFirmware_Click(object sender, EventArgs e)
        {
            using (Form2 form = new Form2())
            {
                form.ShowDialog(this);
            }
        }
    }
}
