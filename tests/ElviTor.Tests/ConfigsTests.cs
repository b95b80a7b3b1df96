/*
 * Opens the main window against a fresh Configs table and checks three things: its list mirrors
 * every entry but the first, in order; choosing a device fills the label; and an unknown name
 * resolves to entry 0.
 */
using System.Windows.Forms;
using Xunit;

namespace ElviTor.Tests
{
    public class ConfigsTests
    {
        [Fact]
        public void MainWindowListsTheTableAndShowsTheChosenEntry()
        {
            Configs configs = new Configs();
            using (Form1 form = new Form1())
            {
                ComboBox list = (ComboBox)form.Controls["comboBoxConfig"];
                // Entry 0 is never listed, so list item i-1 holds entry i.
                Assert.Equal(configs.count - 1, list.Items.Count);
                for (int i = 1; i < configs.count; i++)
                {
                    Assert.Equal(configs.GetName(i), list.Items[i - 1]);
                }
                Assert.Equal("Please select a device!", list.SelectedItem);

                list.SelectedItem = "MUFPT-I";
                Assert.Equal("Out type: I    Min. version: 0.0", form.Controls["labelConfig"].Text);
            }
        }

        [Fact]
        public void UnknownNameGivesTheEmptySlot()
        {
            Assert.Equal(0, new Configs().GetCnr("no such device"));
        }
    }
}
