/*
 * Writes Intel-HEX lines to temporary files and runs them through HexManager and VirtualFlash. It
 * then drives the firmware window against a Python stub device that is reached through a temporary
 * path. The stub prints a line for each command it receives. The end-to-end test uses those lines
 * to check the CRC request, one program command per hex line, the final jump and a full progress
 * bar.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ElviTor.Tests
{
    public class FirmwareTests
    {
        /// <summary>
        /// One Intel-HEX line with its checksum.
        /// </summary>
        static string Rec(int type, int address, params byte[] data)
        {
            byte[] head = { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            byte[] bytes = head.Concat(data).ToArray();
            // Intel-HEX checksum: the low byte of minus the sum, so all bytes including it add to
            // zero mod 256; Rec(4, 0, 0x1D, 0x00) sums to 0x23 and ends in DD.
            byte sum = (byte)(-bytes.Sum(b => b));
            return ":" + BitConverter.ToString(bytes.Concat(new[] { sum }).ToArray()).Replace("-", "");
        }

        static string WriteHex(params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            return path;
        }

        static HexManager Load(string path)
        {
            HexManager hex = new HexManager();
            Assert.True(hex.LoadHexfile(path));
            return hex;
        }

        [Fact]
        public void VirtualFlashSpansTheDataAndFillsGapsWithFF()
        {
            // The type 4 record sets the upper address half to 0x1D00, so data lands at
            // 0x1D000010; the image runs from offset 0x10 to 0x16, seven bytes, with 0x13 and 0x14
            // filled as 0xFF.
            string path = WriteHex(Rec(4, 0, 0x1D, 0x00), Rec(0, 0x0010, 1, 2, 3), Rec(0, 0x0015, 4, 5), Rec(1, 0));
            VirtualFlash flash = new VirtualFlash(Load(path));

            Assert.True(flash.Build());
            byte[] image = { 1, 2, 3, 0xFF, 0xFF, 4, 5 };
            Assert.Equal(0x1D000010u, flash.GetStartAddress());
            Assert.Equal(7u, flash.GetProgLen());
            Assert.Equal(CRC.GetCRC(image, 7u), flash.GetCrc());
        }

        [Fact]
        public void BrokenRecordOrMissingFileIsRefused()
        {
            string good = Rec(0, 0, 1, 2);
            // Only the checksum is replaced, so loading still succeeds and the bad record is
            // caught by Build.
            string path = WriteHex(good.Substring(0, good.Length - 2) + "00");
            Assert.False(new VirtualFlash(Load(path)).Build());
            Assert.False(new HexManager().LoadHexfile(path + ".missing"));
        }

        static string Root([CallerFilePath] string file = "")
        {
            // Goes two directories up from this source file's folder, to the one holding stubs.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        [Fact]
        public void UpdateThroughTheWindowReachesTheJump()
        {
            // With this seed the image's CRC is 0xBF17, and the device's CRC reply ends in an
            // escaped DLE, another escaped DLE and the EOT.
            Random random = new Random(28812);
            List<string> lines = new List<string> { Rec(4, 0, 0x1D, 0x00) };
            // Seventy 16-byte records at consecutive offsets give one contiguous 1120-byte image
            // from 0x1D000000, as the expected crc line states.
            for (int n = 0; n < 70; n++)
            {
                byte[] data = new byte[16];
                random.NextBytes(data);
                lines.Add(Rec(0, n * 16, data));
            }
            lines.Add(Rec(1, 0));
            string hexPath = WriteHex(lines.ToArray());
            string port = Path.Combine(Path.GetTempPath(), "elvitor-test-" + Guid.NewGuid().ToString("N"));

            // The device waits 0.05 s before each reply, so the update takes several seconds.
            ProcessStartInfo info = new ProcessStartInfo("python3", "\"" + Path.Combine(Root(), "stubs", "device.py") + "\" " + port + " 0.05");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process device = Process.Start(info))
            using (Form2 form = new Form2())
            {
                try
                {
                    // Waits for the stub's ready line before the form uses the port.
                    Assert.Equal("ready", device.StandardOutput.ReadLine());
                    form.Show();
                    form.Controls["comboBoxPort"].Text = port;
                    form.Controls["textBoxHexfile"].Text = hexPath;
                    ((Button)form.Controls["buttonStart"]).PerformClick();

                    // The device prints a line for each command; read them until the jump.
                    List<string> output = new List<string>();
                    // Reading runs on its own thread so Join can cap the wait at 20 s instead of
                    // blocking on ReadLine.
                    Thread reading = new Thread(() =>
                    {
                        string line;
                        while (output.LastOrDefault() != "jump" && (line = device.StandardOutput.ReadLine()) != null)
                        {
                            output.Add(line);
                        }
                    });
                    reading.Start();
                    Assert.True(reading.Join(20000));
                    Assert.Equal("jump", output.Last());
                    Assert.Contains("crc 0x1D000000 1120 0xBF17", output);
                    // The count includes the extended-address and end records, 72 here, so every
                    // hex line is sent as its own program command.
                    Assert.Equal(lines.Count, output.Count(l => l.StartsWith("program")));
                    ProgressBar bar = (ProgressBar)form.Controls["progressBar1"];
                    Assert.True(bar.Maximum > 0);
                    Assert.Equal(bar.Maximum, bar.Value);
                }
                finally
                {
                    // Runs even when an assertion fails, so the stub is stopped after a failed
                    // test too.
                    device.Kill();
                }
            }
        }
    }
}
