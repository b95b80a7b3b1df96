/*
 * Drives a serial firmware update. Program loads a hex file through HexManager, asks for the
 * bootloader version, erases the chip and sends the file record by record. It then checks the
 * device's flash CRC against one computed by VirtualFlash, tells the device to jump and closes the
 * port. Every request goes through SendMessage, which frames the payload with SOH, a CRC-16 and
 * EOT, and then Send, which escapes control bytes with DLE. Receive undoes both and waits about a
 * second per reply on the shared timer. A failed step ends Program early, without a jump and with
 * the port left open.
 */
using System;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;

namespace ElviTor
{
    class Bootloader
    {
        static byte SOH = 0x01;
        static byte EOT = 0x04;
        static byte DLE = 0x10;
        static byte CMD_READ_VER = 0x01;
        static byte CMD_ERASE = 0x02;
        static byte CMD_PROGRAM = 0x03;
        static byte CMD_READ_CRC = 0x04;
        static byte CMD_JUMP = 0x05;

        static int HEADER_LEN = 1;
        static int CRC_LEN = 2;
        static int EOT_LEN = 1;
        /// <summary>
        /// Framing bytes around a payload: one SOH, two CRC bytes and one EOT, so 4.
        /// </summary>
        static int PAKET_OFFSET = HEADER_LEN + CRC_LEN + EOT_LEN;

        /// <summary>
        /// Static, so all Bootloader instances share one timer and each constructor replaces it;
        /// Elapsed runs on a thread-pool thread and only sets the flag that Receive polls.
        /// </summary>
        static System.Timers.Timer timer;

        String path;
        /// <summary>
        /// Written by timer_elapsed and read in Receive's wait loop.
        /// </summary>
        bool timeout;
        HexManager hexManager;

        /// <summary>
        /// Size of every frame buffer; a payload may hold at most 196 bytes so that SOH, the two
        /// CRC bytes and EOT still fit in SendMessage's buffer.
        /// </summary>
        const int bufSize = 200;
        int baseProgress = 0;

        SerialPort sp;

        Form2 form;

        public Bootloader(SerialPort sp, String path, ElviTor.Form2 form)
        {
            this.sp = sp;
            this.path = path;
            this.form = form;

            // The 1000 ms interval is the reply timeout for each Receive; a new timer starts
            // disabled and is enabled only while Receive waits.
            timer = new System.Timers.Timer();
            timer.Interval = 1000;
            timer.Elapsed += new ElapsedEventHandler(this.timer_elapsed);
        }
        public void Program()
        {
            hexManager = new HexManager();
            char[] record;
            int i = 0;
            int firmSize;

            form.SetStatusText("Hexfile laden");
            if (!hexManager.LoadHexfile(path))
            {
                MessageBox.Show("Kann Hexfile nicht öffnen", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            
            // Progress scale: each record steps one unit and the fixed steps count in baseProgress
            // units (10 version, 10 erase, 20 verify). For 600 lines baseProgress is 10, the
            // maximum is 1000, and 100 + 100 + 600 + 200 reach it. With fewer than 60 lines
            // baseProgress is 0, so the maximum is 0.
            firmSize = hexManager.GetHexfileLineNumber();
            baseProgress = firmSize / 60;
            form.SetProgressBarMax(baseProgress * 100);


            form.SetStatusText("Bootloader Version abfragen");
            if (!GetVersion())
            {
                return;
            }
            i += baseProgress * 10;
            form.UpdateProgressBar(i);


            form.SetStatusText("Chip löschen");
            if (!EraseChip())
            {
                return;
            }
            i += baseProgress * 10;
            form.UpdateProgressBar(i);



            for (int n = 0; n < firmSize; n++)
            {
                form.SetStatusText("Schreibe Datensatz " + n + "/" + firmSize);
                // A null record ends sending before firmSize records and moves straight on to
                // verification.
                record = hexManager.GetNextHexRecord();
                if (record == null)
                {
                    break;
                }
                // Each record gets up to three attempts; repeat reaches 0 only when all three
                // failed, and then Program stops without verifying or jumping.
                int repeat = 3;
                do
                {
                    if (ProgramRecord(record))
                    {
                        break;
                    }
                    repeat--;
                } while (repeat > 0);

                if(repeat <= 0)
                {
                    return;
                }

                
                
                i++;
                form.UpdateProgressBar(i);
            }

            form.SetStatusText("Überprüfe Firmware");
            if (!VerifyFlash())
            {
                return;
            }
            
            i += baseProgress * 20;
            form.UpdateProgressBar(i);
            // The jump is sent without waiting for a reply, then the port is closed.
            JumpToApp();
            sp.Close();


        }

        /// <summary>
        /// Any reply that passes Receive's framing and CRC checks counts as success; its content is
        /// not inspected.
        /// </summary>
        public bool GetVersion()
        {
            byte[] buf = new byte[bufSize];
            byte[] rbuf;
            int index = 0;
            buf[index++] = CMD_READ_VER;
            SendMessage(buf, index);
            rbuf = Receive();
            if (rbuf == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Succeeds only if the reply's first payload byte echoes CMD_ERASE; Receive returns at
        /// least one payload byte whenever it returns non-null.
        /// </summary>
        private bool EraseChip()
        {
            byte[] rbuf;
            byte[] buf = new byte[bufSize];
            int index = 0;
            buf[index++] = CMD_ERASE;
            SendMessage(buf, index);
            rbuf = Receive();
            if (rbuf == null)
            {
                return false;
            }
            if (rbuf[0] != CMD_ERASE)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Sends CMD_PROGRAM followed by the record's characters, each cast to one byte, and
        /// expects CMD_PROGRAM echoed back; false lets Program retry the same record.
        /// </summary>
        private bool ProgramRecord(char[] record)
        {
            byte[] rbuf;
            byte[] buf = new byte[bufSize];
            int index = 0;
            buf[index++] = CMD_PROGRAM;
            foreach (char c in record)
            {
                buf[index++] = (byte)c;
            }
            SendMessage(buf, index);
            rbuf = Receive();
            if (rbuf == null)
            {
                return false;
            }
            if (rbuf[0] != CMD_PROGRAM)
            {
                return false;
            }
            return true;
        }

        private bool VerifyFlash()
        {
            ushort crc;
            byte[] rbuf = null;
            byte[] buf = new byte[bufSize];
            uint start;
            uint len;
            int index = 0;
            // Program has already read records through hexManager, so the pointer is rewound
            // before VirtualFlash is built from it.
            hexManager.ResetHexFilePointer();
            int repeat;

            VirtualFlash flash = new VirtualFlash(hexManager);
            if(!flash.Build())
            {
                return false;
            }
            crc = flash.GetCrc();
            len = flash.GetProgLen();
            start = flash.GetStartAddress();

            // Request layout: command, then start address and length, each little-endian over four
            // bytes, then the expected CRC high byte first, 11 bytes in all. For start 0x1000 and
            // len 0x200 this is 04 00 10 00 00 00 02 00 00 followed by CRC high and CRC low.
            buf[index++] = CMD_READ_CRC;
            buf[index++] = (byte)start;
            buf[index++] = (byte)(start >> 8);
            buf[index++] = (byte)(start >> 16);
            buf[index++] = (byte)(start >> 24);
            buf[index++] = (byte)len;
            buf[index++] = (byte)(len >> 8);
            buf[index++] = (byte)(len >> 16);
            buf[index++] = (byte)(len >> 24);
            buf[index++] = (byte)(crc >> 8);
            buf[index++] = (byte)crc;

            // The same request is resent, up to three times in all, only while Receive returns
            // null.
            for(repeat = 0; repeat < 3; repeat++)
            {
                SendMessage(buf, index);
                rbuf = Receive();
                if (rbuf != null)
                {
                    break;
                }
            }

            if(rbuf == null)
            {
                return false;
            }

            // The device returns the CRC low byte first at offsets 1 and 2, the reverse of the
            // order it was sent in.
            if (rbuf[1] != (byte)crc)
            {
                return false;
            }
            if (rbuf[2] != (byte)(crc >> 8))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sent without reading a reply.
        /// </summary>
        private void JumpToApp()
        {
            byte[] buf = new byte[bufSize];
            int index = 0;
            buf[index++] = CMD_JUMP;
            SendMessage(buf, index);
        }

        
        /// <summary>
        /// Builds SOH, payload, CRC high, CRC low, EOT; the CRC covers the payload only, not SOH.
        /// For CMD_READ_VER alone the payload 01 has CRC 0x1021, giving 01 01 10 21 04, and index
        /// ends at 5.
        /// </summary>
        void SendMessage(byte[] payload, int payloadLen)
        {
            byte[] buf = new byte[bufSize];

            int index = 0;
            buf[index++] = SOH;
            for (; index <= payloadLen; index++)
            {
                buf[index] = payload[index - 1];
            }
            

            ushort crcHash = CRC.GetCRC(payload, payloadLen);
            
            buf[index++] = (byte)(crcHash >> 8);
            buf[index++] = (byte)crcHash;
            buf[index++] = EOT;

            Send(buf, index);
        }

        

        /// <summary>
        /// Writes the first and last byte raw and puts a DLE before every SOH, EOT or DLE in
        /// between, so only the frame's own delimiters appear unescaped on the wire. The frame 01
        /// 01 10 21 04 goes out as 01 10 01 10 10 21 04.
        /// </summary>
        void Send(byte[] txBuf, int len)
        {
            int i;
            byte[] arr = new byte[1];
            arr[0] = DLE;
            // Bytes still waiting in the input buffer are dropped so that Receive reads only the
            // reply to this frame.
            sp.DiscardInBuffer();
            sp.Write(txBuf, 0, 1);
            for (i = 1; i < len - 1; i++)
            {

                if (txBuf[i] == SOH || txBuf[i] == EOT || txBuf[i] == DLE)
                {
                    sp.Write(arr, 0, 1);
                }

                sp.Write(txBuf, i, 1);
            }
            // After the loop i is len - 1, the EOT.
            sp.Write(txBuf, i, 1);
        }

        /// <summary>
        /// Busy-polls the port until an unescaped EOT arrives after at least three bytes or the
        /// timer fires. It then drops the first byte and the EOT, removes DLE escapes and checks
        /// the trailing high-byte-first CRC over the rest. Returns the payload without its CRC, or
        /// null on timeout, on fewer than three unescaped bytes or on a CRC mismatch. The first
        /// byte is skipped without being compared to SOH.
        /// </summary>
        byte[] Receive()
        {
            byte[] RxBuf = new byte[bufSize];
            byte[] arr;
            int len = 0;
            int j = 0;
            bool escaped = false;

            timeout = false;
            timer.Enabled = true;
            while (!timeout)
            {
                if (sp.BytesToRead > 0)
                {
                    RxBuf[len++] = (byte)sp.ReadByte();

                    // An EOT escaped by a DLE is data, not the end of the frame.
                    if (len > 2 && RxBuf[len - 1] == EOT && !escaped)
                    {
                        break;
                    }
                    // escaped is true only after a DLE that was not itself escaped, so DLE DLE
                    // leaves it false.
                    escaped = !escaped && RxBuf[len - 1] == DLE;
                }
            }
            // Stopped so that the next Receive starts a full second again.
            timer.Enabled = false;
            

            if (timeout)
            {
                return null;
            }

           
            // Room for everything between header and EOT; unescaping only shrinks the data, and j
            // counts the bytes kept.
            arr = new byte[len - HEADER_LEN - EOT_LEN];

            for (int i = HEADER_LEN; i < len - EOT_LEN; i++)
            {
                // A DLE is dropped unless it is escaped by the DLE before it, so DLE DLE yields one
                // DLE. escaped is false here, as the frame ended on an unescaped EOT.
                if (RxBuf[i] != DLE || escaped)
                {
                    arr[j++] = RxBuf[i];
                }
                escaped = !escaped && RxBuf[i] == DLE;
            }

            if (j < CRC_LEN + 1)
            {
                return null;
            }
            ushort crcHash = CRC.GetCRC(arr, j - CRC_LEN);

            // High byte first, matching the order SendMessage writes.
            ushort receivedCrc = (ushort)((arr[j - CRC_LEN] << 8) + arr[j - 1]);

            if (crcHash != receivedCrc)
            {
                return null;
            }
            RxBuf = new byte[j - CRC_LEN];

            for (int i = 0; i < j - CRC_LEN; i++)
            {
                RxBuf[i] = arr[i];
            }
            return RxBuf;
        }

        /// <summary>
        /// Disabling the timer here keeps it from firing again before Receive enables it anew.
        /// </summary>
        private void timer_elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            timeout = true;
            timer.Enabled = false;
        }
    }
}
