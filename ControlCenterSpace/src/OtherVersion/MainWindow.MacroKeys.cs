/*
 * Drives the macro part of the window: three groups, each with record, save, reset and
 * hotkey-enable controls. A record button starts and stops the shared keyboard hook, which fills
 * FileBufArray. Save then writes that buffer to one macro file per group and slot and stores the
 * chosen hotkey in two nine-entry files, one of virtual-key bytes and one of display characters,
 * at position group*3+slot. The same entries are mirrored into Global.KeySave. RecordButton,
 * RecordCount, the key buffers and the file streams are fields shared by every handler, so the
 * expected order is record start, record stop, save, and enabling a group's hotkeys reloads the
 * files before registering them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Management;
using System.Windows.Threading;
using System.Runtime.CompilerServices;
using WF = System.Windows.Forms;
using COMMON_DEF;


namespace ControlCenterSpace
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //   [24] Keyaboard spy

        //Method =BtnRecordStart -> BtnSave
        //       =BtnRecordStart2 -> BtnSave2
        //       =BtnRecordStart3 -> BtnSave3


        private void BtnRecordStart1_Click(object sender, RoutedEventArgs e)
        {
            // RecordButton true means no capture is running. The one flag serves all three record
            // buttons, so after any start the next click on any of them takes the stop branch.
            if (RecordButton)
            {
                RecordButton = false;
                // Resets the tick-count baseline before the hook begins capturing, so timing is
                // measured from this click.
                lastTimeRecorded = System.Environment.TickCount;
                keyboardHook.Start();
                BtnRecordStart1.Content = sStop;
                // Hotkey toggle, reset and combo stay locked while capturing, so the group's key
                // files and hotkey choice cannot change mid-recording.
                CbHotkey1.IsEnabled = false;
                BtnReset1.IsEnabled = false;
                Macro_combo1.IsEnabled = false;
            }
            else
            {
                RecordButton = true;
                keyboardHook.Stop();
                BtnRecordStart1.Content = sStart;
                // After stopping, only Save is offered; the record button stays disabled here and
                // Save disables it again too.
                BtnSave1.IsEnabled = true;
                BtnRecordStart1.IsEnabled = false;
            }
        }

        private void BtnRecordStart2_Click(object sender, RoutedEventArgs e)
        {
            if (RecordButton)
            {
                RecordButton = false;
                // Same start sequence as group 1, locking group 2's controls.
                lastTimeRecorded = System.Environment.TickCount;
                keyboardHook.Start();
                BtnRecordStart2.Content = sStop;
                CbHotkey2.IsEnabled = false;
                BtnReset2.IsEnabled = false;
                Macro_combo2.IsEnabled = false;
            }
            else
            {
                RecordButton = true;
                keyboardHook.Stop();
                // Same stop sequence as group 1: Save2 becomes the only way forward.
                BtnRecordStart2.Content = sStart;
                BtnSave2.IsEnabled = true;
                BtnRecordStart2.IsEnabled = false;
            }
        }

        private void BtnRecordStart3_Click(object sender, RoutedEventArgs e)
        {
            if (RecordButton)
            {
                RecordButton = false;
                // Same start sequence, locking group 3's controls.
                lastTimeRecorded = System.Environment.TickCount;
                keyboardHook.Start();
                BtnRecordStart3.Content = sStop;
                CbHotkey3.IsEnabled = false;
                BtnReset3.IsEnabled = false;
                Macro_combo3.IsEnabled = false;
            }
            else
            {
                RecordButton = true;
                keyboardHook.Stop();
                // Same stop sequence, enabling Save3.
                BtnRecordStart3.Content = sStart;
                BtnSave3.IsEnabled = true;
                BtnRecordStart3.IsEnabled = false;
            }
        }


        private void BtnSave1_Click(object sender, RoutedEventArgs e)
        {
            // Group 1 is row 0 of Global.GameFileName and Global.KeySave.
            GameX = 0;
            // RecordCount 1, 2 or 3 picks slot 0, 1 or 2; any other value falls back to slot 0.
            switch (RecordCount)
            {
                case 1: KeyY = 0; break;
                case 2: KeyY = 1; break;
                case 3: KeyY = 2; break;
                default: KeyY = 0; break;
            }
            // FileMode.Create truncates, so saving again into a slot replaces its previous macro
            // completely.
            fsBuf = new FileStream(appStartupPath + Global.GameFileName[GameX, KeyY], FileMode.Create);
            bwBuf = new BinaryWriter(fsBuf);
            int filelen = FileBufArray.Count;
            for (int i = 0; i < filelen; i++)
            {
                // Buffered entries are written in capture order, then the buffer is cleared so the
                // next recording starts empty.
                bwBuf.Write(FileBufArray[i]);
            }
            fsBuf.Close();
            FileBufArray.Clear();
            // OpenOrCreate does not truncate, but the full nine-entry tables are written from
            // position 0, so every entry is overwritten each time.
            fs3 = new FileStream(KEYSAVEBYTE_NAME, FileMode.OpenOrCreate);
            w3 = new BinaryWriter(fs3);
            fs4 = new FileStream(KEYSAVECHAR_NAME, FileMode.OpenOrCreate);
            w4 = new BinaryWriter(fs4);
            switch (RecordCount)
            {
                case 1:
                case 2:
                case 3:
                    {
                        // The same HKeyIndex indexes VirtualKeyCodes and HotkeyCharacter, keeping
                        // the byte table and the char table paired entry for entry.
                        byte KeySave = VirtualKeyCodes[HKeyIndex];
                        Global.KeySave[GameX, KeyY] = KeySave;
                        // Group 1 uses table positions 0 to 2; for example RecordCount 2 writes
                        // position 1, matching Global.KeySave[0, 1].
                        KeySaveBufbyte[RecordCount - 1] = KeySave;
                        w3.Write(KeySaveBufbyte); //寫入資料
                        char c = HotkeyCharacter[HKeyIndex];
                        KeySaveBufchar[RecordCount - 1] = c;
                        w4.Write(KeySaveBufchar); //寫入資料
                        // The combo is rebuilt with 36 items: position i holds HotkeyCharacter[i],
                        // or a blank ' ' if i is one of this group's KeySaveSelect indices. Item
                        // positions therefore stay aligned with HotkeyCharacter indices.
                        Macro_combo1.Items.Clear();
                        for (int i = 0; i < 36; i++)
                        {
                            if (i == KeySaveSelect[0] || i == KeySaveSelect[1] || i == KeySaveSelect[2])
                            {
                                Macro_combo1.Items.Add(' ');
                            }
                            else
                            {
                                Macro_combo1.Items.Add(HotkeyCharacter[i]);
                            }
                        }
                        // Advances so the next save in this group fills the next slot; after the
                        // third save the count is 4 and the next save takes the default branch.
                        RecordCount++;
                    }
                    break;
                // No key entry is written here and the counter simply restarts at 1. The macro
                // file was still written, to slot 0, because KeyY fell back to 0.
                default:
                    RecordCount = 1;
                    break;
            }
            // Both key tables are closed here, after either branch, so the streams are not left
            // open.
            fs3.Close();
            fs4.Close();
            BtnRecordStart1.IsEnabled = false;
            BtnSave1.IsEnabled = false;
            Output_textbox1.Clear();
            // Recording is finished, so the controls disabled for capture are re-enabled and the
            // group's slot labels become usable.
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            CbHotkey1.IsEnabled = true;
            Game1Key1.IsEnabled = Game1Key2.IsEnabled = Game1Key3.IsEnabled = true;
            BtnReset1.IsEnabled = true;
            ShowMessage(sSaveOK);
        }

        private void BtnSave2_Click(object sender, RoutedEventArgs e)
        {
            // Group 2 is row 1; otherwise the steps match BtnSave1_Click.
            GameX = 1;
            switch (RecordCount)
            {
                case 1: KeyY = 0; break;
                case 2: KeyY = 1; break;
                case 3: KeyY = 2; break;
                default: KeyY = 0; break;
            }
            //20180508 For Marco Group
            fsBuf = new FileStream(appStartupPath + Global.GameFileName[GameX, KeyY], FileMode.Create);
            bwBuf = new BinaryWriter(fsBuf);
            int filelen = FileBufArray.Count;
            for (int i = 0; i < filelen; i++)
            {
                bwBuf.Write(FileBufArray[i]);
            }
            fsBuf.Close();
            FileBufArray.Clear();
            fs3 = new FileStream(KEYSAVEBYTE_NAME, FileMode.OpenOrCreate);
            w3 = new BinaryWriter(fs3);
            fs4 = new FileStream(KEYSAVECHAR_NAME, FileMode.OpenOrCreate);
            w4 = new BinaryWriter(fs4);
            switch (RecordCount)
            {
                case 1:
                case 2:
                case 3:
                    {
                        byte KeySave = VirtualKeyCodes[HKeyIndex];
                        Global.KeySave[GameX, KeyY] = KeySave;
                        // Offset 3 puts group 2 at table positions 3 to 5; for example RecordCount
                        // 2 gives position 4, matching Global.KeySave[1, 1].
                        KeySaveBufbyte[RecordCount + 3 - 1] = KeySave;
                        w3.Write(KeySaveBufbyte); //寫入資料
                        char c = HotkeyCharacter[HKeyIndex];
                        KeySaveBufchar[RecordCount + 3 - 1] = c;
                        w4.Write(KeySaveBufchar); //寫入資料
                        Macro_combo2.Items.Clear();
                        for (int i = 0; i < 36; i++)
                        {
                            // Blanks come from group 2's selections, KeySaveSelect[3] to [5].
                            if (i == KeySaveSelect[3] || i == KeySaveSelect[4] || i == KeySaveSelect[5])
                            {
                                Macro_combo2.Items.Add(' ');
                            }
                            else
                            {
                                Macro_combo2.Items.Add(HotkeyCharacter[i]);
                            }
                        }
                        RecordCount++;
                    }
                    break;
                default:
                    // As in group 1, this branch writes no key entry and only restarts the
                    // counter.
                    RecordCount = 1;
                    break;
            }
            fs3.Close();
            fs4.Close();
            BtnRecordStart2.IsEnabled = false;
            BtnSave2.IsEnabled = false;
            Output_textbox2.Clear();
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            CbHotkey2.IsEnabled = true;
            Game2Key1.IsEnabled = Game2Key2.IsEnabled = Game2Key3.IsEnabled = true;
            BtnReset2.IsEnabled = true;
            ShowMessage(sSaveOK);
        }

        private void BtnSave3_Click(object sender, RoutedEventArgs e)
        {
            // Group 3 is row 2; otherwise the steps match BtnSave1_Click.
            GameX = 2;
            switch (RecordCount)
            {
                case 1: KeyY = 0; break;
                case 2: KeyY = 1; break;
                case 3: KeyY = 2; break;
                default: KeyY = 0; break;
            }
            //20180508 For Marco Group
            fsBuf = new FileStream(appStartupPath + Global.GameFileName[GameX, KeyY], FileMode.Create);
            bwBuf = new BinaryWriter(fsBuf);
            int filelen = FileBufArray.Count;
            for (int i = 0; i < filelen; i++)
            {
                bwBuf.Write(FileBufArray[i]);
            }
            fsBuf.Close();
            FileBufArray.Clear();
            fs3 = new FileStream(KEYSAVEBYTE_NAME, FileMode.OpenOrCreate);
            w3 = new BinaryWriter(fs3);
            fs4 = new FileStream(KEYSAVECHAR_NAME, FileMode.OpenOrCreate);
            w4 = new BinaryWriter(fs4);
            switch (RecordCount)
            {
                case 1:
                case 2:
                case 3:
                    {
                        byte KeySave = VirtualKeyCodes[HKeyIndex];
                        Global.KeySave[GameX, KeyY] = KeySave;
                        // Offset 6 puts group 3 at table positions 6 to 8; for example RecordCount
                        // 3 gives position 8, matching Global.KeySave[2, 2].
                        KeySaveBufbyte[RecordCount + 6 - 1] = KeySave;
                        w3.Write(KeySaveBufbyte); //寫入資料
                        char c = HotkeyCharacter[HKeyIndex];
                        KeySaveBufchar[RecordCount + 6 - 1] = c;
                        w4.Write(KeySaveBufchar); //寫入資料
                        Macro_combo3.Items.Clear();
                        for (int i = 0; i < 36; i++)
                        {
                            // Blanks come from group 3's selections, KeySaveSelect[6] to [8].
                            if (i == KeySaveSelect[6] || i == KeySaveSelect[7] || i == KeySaveSelect[8])
                            {
                                Macro_combo3.Items.Add(' ');
                            }
                            else
                            {
                                Macro_combo3.Items.Add(HotkeyCharacter[i]);
                            }
                        }
                        RecordCount++;
                    }
                    break;
                default:
                    RecordCount = 1;
                    break;
            }
            fs3.Close();
            fs4.Close();
            BtnRecordStart3.IsEnabled = false;
            BtnSave3.IsEnabled = false;
            Output_textbox3.Clear();
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            CbHotkey3.IsEnabled = true;
            Game3Key1.IsEnabled = Game3Key2.IsEnabled = Game3Key3.IsEnabled = true;
            BtnReset3.IsEnabled = true;
            ShowMessage(sSaveOK);
        }


        ///////////////////////////////////////////
        //20180514 For Marco Group CheckBox
        private void CbHotkey1_Checked(object sender, RoutedEventArgs e)
        {
            // MARCO_KEY_MODULE holds a single group number 1 to 3, so checking one group replaces
            // whatever group was stored before.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 1);
            // The tables are reloaded before registering so Global.KeySave holds the on-disk
            // hotkeys. ReadMarcoGroupData opens with FileMode.Open, which throws if either file is
            // absent.
            ReadMarcoGroupData();
            keyboardHook.OnRegisterHotkey(1);
            IsMarcoKeyEnabled = true;
        }

        private void CbHotkey1_Unchecked(object sender, RoutedEventArgs e)
        {
            // 0 in MARCO_KEY_MODULE marks no group as active.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);
            keyboardHook.OnUnregisterHotkey(1);
            IsMarcoKeyEnabled = false;
        }

        private void CbHotkey2_Checked(object sender, RoutedEventArgs e)
        {
            // Stores group 2, reloads and registers, in the same order as group 1.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 2);
            ReadMarcoGroupData();
            keyboardHook.OnRegisterHotkey(2);
            IsMarcoKeyEnabled = true;
        }

        private void CbHotkey2_Unchecked(object sender, RoutedEventArgs e)
        {
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);
            keyboardHook.OnUnregisterHotkey(2);
            IsMarcoKeyEnabled = false;

        }

        private void CbHotkey3_Checked(object sender, RoutedEventArgs e)
        {
            // Stores group 3, reloads and registers, in the same order as group 1.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 3);
            ReadMarcoGroupData();
            keyboardHook.OnRegisterHotkey(3);
            IsMarcoKeyEnabled = true;

        }

        private void CbHotkey3_Unchecked(object sender, RoutedEventArgs e)
        {
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);
            keyboardHook.OnUnregisterHotkey(3);
            IsMarcoKeyEnabled = false;

        }

        ////////////////////////////////
        //20180511 For Marco Group Reset Button
        private void BtnReset1_Click(object sender, RoutedEventArgs e)
        {
            // All 36 characters are restored with no blanks, so every hotkey is selectable again
            // for this group.
            Macro_combo1.Items.Clear();
            for (int i = 0; i < 36; i++)
            {
                Macro_combo1.Items.Add(HotkeyCharacter[i]);
            }

            byte KeySave;
            char A;

            // If either table file is missing, nothing on disk or in memory changes; only the
            // checkbox, radio buttons, message and registry below are updated.
            if (File.Exists(KEYSAVEBYTE_NAME) && File.Exists(KEYSAVECHAR_NAME))
            {
                fs3 = new FileStream(KEYSAVEBYTE_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r3 = new BinaryReader(fs3);
                w3 = new BinaryWriter(fs3);
                // All nine entries are read first, so the other groups' entries are written back
                // unchanged and only positions 0 to 2 are cleared.
                r3.Read(KeySaveBufbyte, 0, 9);
                KeySave = KeySaveBufbyte[0] = KeySaveBufbyte[1] = KeySaveBufbyte[2] = 0;
                // The read moved the stream position, so the writer seeks back to overwrite the
                // same nine entries in place.
                w3.Seek(0, SeekOrigin.Begin);
                w3.Write(KeySaveBufbyte, 0, 9);
                fs3.Close();
                fs4 = new FileStream(KEYSAVECHAR_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r4 = new BinaryReader(fs4);
                w4 = new BinaryWriter(fs4);
                r4.Read(KeySaveBufchar, 0, 9);
                // Char slots are blanked to a space, the same character Save leaves out of the
                // combos.
                A = KeySaveBufchar[0] = KeySaveBufchar[1] = KeySaveBufchar[2] = ' ';
                w4.Seek(0, SeekOrigin.Begin);
                w4.Write(KeySaveBufchar, 0, 9);
                fs4.Close();
                // The zeroed bytes are mirrored into row 0 of Global.KeySave so in-memory hotkeys
                // match the file.
                Global.KeySave[0, 0] = KeySaveBufbyte[0];
                Global.KeySave[0, 1] = KeySaveBufbyte[1];
                Global.KeySave[0, 2] = KeySaveBufbyte[2];
                Game1Key1.Content = KeySaveBufchar[0];
                Game1Key2.Content = KeySaveBufchar[1];
                Game1Key3.Content = KeySaveBufchar[2];
                // KeySaveSelect is recomputed from the zeroed bytes through GetSelectIndex, so
                // later combo rebuilds mark whatever index it returns for 0.
                KeySaveSelect[0] = GetSelectIndex(KeySaveBufbyte[0]);
                KeySaveSelect[1] = GetSelectIndex(KeySaveBufbyte[1]);
                KeySaveSelect[2] = GetSelectIndex(KeySaveBufbyte[2]);
            }
            // Setting IsChecked to false raises Unchecked if the box was checked, which
            // unregisters group 1's hotkeys. Disabling it afterwards keeps it off until a new save
            // re-enables it.
            CbHotkey1.IsChecked = false;
            CbHotkey1.IsEnabled = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            ShowMessage(sResetOK);
            // Written even when the box was already unchecked, so the stored module is always 0
            // after a reset.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);


        }

        private void BtnReset2_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo2.Items.Clear();
            for (int i = 0; i < 36; i++)
            {
                Macro_combo2.Items.Add(HotkeyCharacter[i]);
            }

            byte KeySave;
            char A;

            if (File.Exists(KEYSAVEBYTE_NAME) && File.Exists(KEYSAVECHAR_NAME))
            {
                fs3 = new FileStream(KEYSAVEBYTE_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r3 = new BinaryReader(fs3);
                w3 = new BinaryWriter(fs3);
                r3.Read(KeySaveBufbyte, 0, 9);
                // Group 2 clears positions 3 to 5 and writes the whole nine-entry table back.
                KeySave = KeySaveBufbyte[3] = KeySaveBufbyte[4] = KeySaveBufbyte[5] = 0;
                w3.Seek(0, SeekOrigin.Begin);
                w3.Write(KeySaveBufbyte, 0, 9);
                fs3.Close();
                fs4 = new FileStream(KEYSAVECHAR_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r4 = new BinaryReader(fs4);
                w4 = new BinaryWriter(fs4);
                r4.Read(KeySaveBufchar, 0, 9);
                A = KeySaveBufchar[3] = KeySaveBufchar[4] = KeySaveBufchar[5] = ' ';
                w4.Seek(0, SeekOrigin.Begin);
                w4.Write(KeySaveBufchar, 0, 9);
                fs4.Close();
                // Row 1 of Global.KeySave mirrors positions 3 to 5.
                Global.KeySave[1, 0] = KeySaveBufbyte[3];
                Global.KeySave[1, 1] = KeySaveBufbyte[4];
                Global.KeySave[1, 2] = KeySaveBufbyte[5];
                Game2Key1.Content = KeySaveBufchar[3];
                Game2Key2.Content = KeySaveBufchar[4];
                Game2Key3.Content = KeySaveBufchar[5];
                KeySaveSelect[3] = GetSelectIndex(KeySaveBufbyte[3]);
                KeySaveSelect[4] = GetSelectIndex(KeySaveBufbyte[4]);
                KeySaveSelect[5] = GetSelectIndex(KeySaveBufbyte[5]);
            }
            // Unchecking raises Unchecked if it was checked, which unregisters group 2's hotkeys.
            CbHotkey2.IsChecked = false;
            CbHotkey2.IsEnabled = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            ShowMessage(sResetOK);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);
        }

        private void BtnReset3_Click(object sender, RoutedEventArgs e)
        {
            Macro_combo3.Items.Clear();
            for (int i = 0; i < 36; i++)
            {
                Macro_combo3.Items.Add(HotkeyCharacter[i]);
            }

            byte KeySave;
            char A;

            if (File.Exists(KEYSAVEBYTE_NAME) && File.Exists(KEYSAVECHAR_NAME))
            {
                fs3 = new FileStream(KEYSAVEBYTE_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r3 = new BinaryReader(fs3);
                w3 = new BinaryWriter(fs3);
                r3.Read(KeySaveBufbyte, 0, 9);
                // Group 3 clears positions 6 to 8 and writes the whole nine-entry table back.
                KeySave = KeySaveBufbyte[6] = KeySaveBufbyte[7] = KeySaveBufbyte[8] = 0;
                w3.Seek(0, SeekOrigin.Begin);
                w3.Write(KeySaveBufbyte, 0, 9);
                fs3.Close();
                fs4 = new FileStream(KEYSAVECHAR_NAME, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite);
                r4 = new BinaryReader(fs4);
                w4 = new BinaryWriter(fs4);
                r4.Read(KeySaveBufchar, 0, 9);
                A = KeySaveBufchar[6] = KeySaveBufchar[7] = KeySaveBufchar[8] = ' ';
                w4.Seek(0, SeekOrigin.Begin);
                w4.Write(KeySaveBufchar, 0, 9);
                fs4.Close();
                // Row 2 of Global.KeySave mirrors positions 6 to 8.
                Global.KeySave[2, 0] = KeySaveBufbyte[6];
                Global.KeySave[2, 1] = KeySaveBufbyte[7];
                Global.KeySave[2, 2] = KeySaveBufbyte[8];
                Game3Key1.Content = KeySaveBufchar[6];
                Game3Key2.Content = KeySaveBufchar[7];
                Game3Key3.Content = KeySaveBufchar[8];
                KeySaveSelect[6] = GetSelectIndex(KeySaveBufbyte[6]);
                KeySaveSelect[7] = GetSelectIndex(KeySaveBufbyte[7]);
                KeySaveSelect[8] = GetSelectIndex(KeySaveBufbyte[8]);
            }
            // Unchecking raises Unchecked if it was checked, which unregisters group 3's hotkeys.
            CbHotkey3.IsChecked = false;
            CbHotkey3.IsEnabled = false;
            RadioGame1.IsEnabled = RadioGame2.IsEnabled = RadioGame3.IsEnabled = true;
            ShowMessage(sResetOK);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.MARCO_KEY_MODULE, 0);
        }

        /// <summary>
        /// 以Label顯示訊息
        /// </summary>
        /// <param name="message"></param>
        private void ShowMessage(string message)
        {
            lblMessage.Content = message;
            // Each call stops the previous timer, then creates and starts a new one and stores it in
            // MsgTimer. The label then shows the newest message until a tick clears it.
            if (MsgTimer != null) MsgTimer.Stop();
            MsgTimer = new DispatcherTimer();
            MsgTimer.Tick += new EventHandler(Msgtimer_Tick);//setup the time 裡上 a trick 
            // TimeSpan(0, 0, 2) is two seconds before the label is cleared.
            MsgTimer.Interval = new TimeSpan(0, 0, 2);//2秒 
            MsgTimer.Start();
        }

        /// <summary>
        /// 時間處理事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Msgtimer_Tick(object sender, EventArgs e)
        {
            // DispatcherTimer ticks on the UI thread, so the label can be changed here directly.
            // Stopping the timer makes the clear happen once.
            lblMessage.Content = "";
            MsgTimer.Stop();
        }

        /// <summary>
        /// 20180316 新增Delay!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbTimeDelay_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool; only an explicit true turns the delay on, and false or
            // null turns it off.
            if (CbTimeDelay.IsChecked == true)
            {
                Global.AddDelay = true;
            }
            else
            {
                Global.AddDelay = false;
            }
        }


        public void SetupKeyMarcoLayout()
        {
            // Without both table files the labels and combos keep their current contents; only the
            // font adjustment below runs.
            if (File.Exists(KEYSAVEBYTE_NAME) && File.Exists(KEYSAVECHAR_NAME))
            {
                // Loads both tables and fills Global.KeySave before the labels are set from the
                // char table.
                ReadMarcoGroupData();
                Game1Key1.Content = KeySaveBufchar[0];
                Game1Key2.Content = KeySaveBufchar[1];
                Game1Key3.Content = KeySaveBufchar[2];
                Game2Key1.Content = KeySaveBufchar[3];
                Game2Key2.Content = KeySaveBufchar[4];
                Game2Key3.Content = KeySaveBufchar[5];
                Game3Key1.Content = KeySaveBufchar[6];
                Game3Key2.Content = KeySaveBufchar[7];
                Game3Key3.Content = KeySaveBufchar[8];
                // Selection indices for all nine slots are rebuilt from the byte table, three per
                // group.
                for (int i = 0; i < 9; i++)
                {
                    KeySaveSelect[i] = GetSelectIndex(KeySaveBufbyte[i]);
                }
                // Each combo blanks the indices used by its own group only, so a key used in one
                // group stays selectable in the others.
                Macro_combo1.Items.Clear();
                for (int i = 0; i < 36; i++)
                {
                    if (i == KeySaveSelect[0] || i == KeySaveSelect[1] || i == KeySaveSelect[2])
                    {
                        Macro_combo1.Items.Add(' ');
                    }
                    else
                    {
                        Macro_combo1.Items.Add(HotkeyCharacter[i]);
                    }
                }
                Macro_combo2.Items.Clear();
                for (int i = 0; i < 36; i++)
                {
                    if (i == KeySaveSelect[3] || i == KeySaveSelect[4] || i == KeySaveSelect[5])
                    {
                        Macro_combo2.Items.Add(' ');
                    }
                    else
                    {
                        Macro_combo2.Items.Add(HotkeyCharacter[i]);
                    }
                }
                Macro_combo3.Items.Clear();
                for (int i = 0; i < 36; i++)
                {
                    if (i == KeySaveSelect[6] || i == KeySaveSelect[7] || i == KeySaveSelect[8])
                    {
                        Macro_combo3.Items.Add(' ');
                    }
                    else
                    {
                        Macro_combo3.Items.Add(HotkeyCharacter[i]);
                    }
                }
            }
            // The language value read from the registry is compared against numeric codes; only
            // the two listed values change the layout.
            uint language = GMRegisty.GetRegistry((byte)GMRegisty.REG_MAIN.SYSTEM_LANGUAGE);
            if (language == 1049 || language == 1055) // Russian, Turkish
            {
                // Smaller text on the three hotkey checkboxes for the two listed languages.
                CbHotkey1.FontSize = 8;
                CbHotkey2.FontSize = 8;
                CbHotkey3.FontSize = 8;
            }
        }

        //////////////////////////////////////////////////
        //20180514 For Marco Group
        public void ReadMarcoGroupData()
        {
            // FileMode.Open throws if the file is absent; SetupKeyMarcoLayout checks that both
            // files exist before calling this.
            fs3 = new FileStream(KEYSAVEBYTE_NAME, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            r3 = new BinaryReader(fs3);
            // Reads up to nine entries; a shorter file leaves the remaining buffer positions as
            // they were.
            r3.Read(KeySaveBufbyte, 0, 9);
            fs3.Close();
            fs4 = new FileStream(KEYSAVECHAR_NAME, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            r4 = new BinaryReader(fs4);
            r4.Read(KeySaveBufchar, 0, 9);
            fs4.Close();
            // Position p of the byte table maps to Global.KeySave[p / 3, p % 3]; for example
            // position 5 becomes group 1, slot 2.
            Global.KeySave[0, 0] = KeySaveBufbyte[0];
            Global.KeySave[0, 1] = KeySaveBufbyte[1];
            Global.KeySave[0, 2] = KeySaveBufbyte[2];
            Global.KeySave[1, 0] = KeySaveBufbyte[3];
            Global.KeySave[1, 1] = KeySaveBufbyte[4];
            Global.KeySave[1, 2] = KeySaveBufbyte[5];
            Global.KeySave[2, 0] = KeySaveBufbyte[6];
            Global.KeySave[2, 1] = KeySaveBufbyte[7];
            Global.KeySave[2, 2] = KeySaveBufbyte[8];
        }

        //   [24] Keyaboard spy END
    }
}
