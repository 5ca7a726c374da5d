/*
 * The daemon's jobs through its own code: start, firmware hotkey events, fan curve, power plans, hand-over to
 * the window and the tray. The machine is the System.Management stand-in's state folder (DaemonFixture).
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ControlCenterSpace;
using ControlCenterSpace.BIOS;
using Xunit;

namespace ControlCenter.Tests
{
    /// <summary>
    /// All classes in the "Daemon" collection share the one DaemonFixture, so each test starts from
    /// whatever registry values, firmware reply files and daemon fields the tests before it left;
    /// the orderer keeps that sequence fixed by source position.
    /// </summary>
    [Collection("Daemon")]
    [TestCaseOrderer("ControlCenter.Tests.SourceOrderer", "ControlCenter.Tests")]
    public class DaemonTests
    {
        private readonly DaemonFixture f;

        /// <summary>
        /// xUnit hands the collection's single fixture instance to every DaemonTests instance it
        /// builds.
        /// </summary>
        public DaemonTests(DaemonFixture fixture)
        {
            f = fixture;
        }

        /// <summary>
        /// The flags come from the replies the fixture wrote before start: 0x0201 answered level
        /// 0x0200 with platform word 0, and 0x0202 had word 5 set for the camera.
        /// </summary>
        [Fact]
        public void StartReadsFirmwareSupportIntoFlags()
        {
            Assert.True((bool)f.Get("IsNewPowerMode"));     // level 0x0200 >= 0x0106
            Assert.True((bool)f.Get("IsSupporUserFan"));    // >= 0x0200
            Assert.False((bool)f.Get("IsSupport3Fan"));     // platform 0
            Assert.Equal(1u, (uint)f.Get("CameraStatus"));
            Assert.True(((MySwitchHWFunc)f.Get("_HWDevice")).IsFoundHWDevice);
            // The fixture stored CC_CLOSE_QUIT before the daemon started; by the time tests run
            // the value must read NORMAL.
            Assert.Equal((uint)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL, GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE));
        }

        [Fact]
        public void NeverWrittenSlotReadsNull()
        {
            // GetRegistryStr gives the text "NULL", not null or an empty string, for a slot that
            // SetRegistryStr never wrote.
            Assert.Equal("NULL", GMRegisty.GetRegistryStr(200));     // the window then writes its LED defaults
        }

        [Fact]
        public void OemModeStartsOnGaming()
        {
            // The fixture stored AUDIO with OEMMODE 1 and left Balanced as the active plan, so
            // both expected values show the start itself moved the machine to Gaming.
            Assert.Equal((uint)CC_Define.POWER_PLAN_INDEX.GAMING, f.StartPlan);
            Assert.Equal("Gaming", f.StartActivePlan);
        }

        [Fact]
        public void BacklightEventBroadcastsLevelAndSetsKeyboardBrightness()
        {
            // Payload(0, 2) puts 2 at byte 0, the backlight level; the LED string expected next
            // keeps LOGO and TRUNK and turns the low nibble of LED1..LED3 from 0 to 2, e.g.
            // 10FF0000 to 12FF0000.
            f.Fire(f.Payload(0, 2));
            DaemonFixture.WaitFor(() => GMRegisty.GetRegistryStr((byte)GMRegisty.REG_LED_MODULE.AUDIO) == "1000FFFF;1000FFFF;12FF0000;1200FF00;120000FF");
            Assert.Contains("wParam=0x12 ", f.Read("messages"));
            Assert.Contains("SET 0xFB00 0x300 0x4 0x1200FF00 ", f.Read("firmware.log"));
        }

        [Fact]
        public void HdmiEventInIntegratedModeSwitchesToHybrid()
        {
            // Byte 4 is the HDMI event; with the fixture's 0x0203 reply in integrated-only mode,
            // the GPU device goes from 22 to 0 and word 2 of the next 0x0203 SET names MSHybrid.
            f.Fire(f.Payload(4, 1));
            DaemonFixture.WaitFor(() => f.Read("messages").Contains("wParam=0x20 "));
            Assert.Equal("0", f.DeviceState("NVIDIA GPU"));
            Assert.True((bool)f.Get("IsGPUInitFail"));      // NVGPU: no driver here
            Assert.Equal((uint)MyWmiBase.Display_Ctrl.MSHybrid, f.Written(0x0203)[2]);
        }

        [Fact]
        public void AdapterEventBroadcastsWarning()
        {
            // Only the broadcast is checked here; no firmware write is awaited.
            f.Fire(f.Payload(5, 0x9F));
            DaemonFixture.WaitFor(() => f.Read("messages").Contains("wParam=0x21 "));
        }

        [Fact]
        public void CameraKeyDisablesAndEnablesCamera()
        {
            // Forget removes the last SET file, so Written != null can only come true from the SET
            // this event causes, not from an earlier test's.
            f.Forget(0x0400);
            f.Fire(f.Payload(6, 2));
            // Byte 6 value 2 disables the camera (code 22) and value 1 enables it (code 0); word 4
            // of the 0x0400 SET is 1 in both cases.
            DaemonFixture.WaitFor(() => f.Written(0x0400) != null);
            Assert.Equal("22", f.DeviceState("Integrated Camera"));
            Assert.Equal(1u, f.Written(0x0400)[4]);
            f.Forget(0x0400);
            f.Fire(f.Payload(6, 1));
            DaemonFixture.WaitFor(() => f.Written(0x0400) != null);
            Assert.Equal("0", f.DeviceState("Integrated Camera"));
            Assert.Equal(1u, f.Written(0x0400)[4]);
        }

        [Fact]
        public void PerformanceKeyStepsPlan()
        {
            // Earlier tests may have changed the plan, so it is reset to AUDIO before stepping.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.AUDIO);
            string[] plans = { "High", "Gaming", "Audio" };
            // Each key press moves the plan index: AUDIO 2 -> 1 -> 0 -> 2, and plans[] is indexed
            // by that number to give the active plan's name; word 2 of 0x0209 carries the same
            // index.
            foreach (uint expected in new uint[] { 1, 0, 2 })
            {
                f.Forget(0x0400);
                f.Fire(f.Payload(7, 1));
                DaemonFixture.WaitFor(() => f.Written(0x0400) != null);
                Assert.Equal(expected, GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN));
                Assert.Equal(plans[expected], f.ActivePlan());
                Assert.Equal(expected, f.Written(0x0209)[2]);
                Assert.Equal(1u, f.Written(0x0400)[2]);
            }
        }

        [Fact]
        public void TypeCAdapterForcesAudioAndLocksPerformanceKey()
        {
            // Word 4 of the 0x0206 reply set to 1 is what DetectAdapterStatus reads as an adapter
            // plugged in.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.H);
            f.Reply(0x0206, "0 0 0 0 1 0 0");
            try
            {
                // What ControlCenterDaemon_Load does after the power status.
                f.Set("IsTypeCAdapterIn", f.Daemon.DetectAdapterStatus());
                Assert.True((bool)f.Get("IsTypeCAdapterIn"));
                f.Daemon.power_audio_click_func();
                Assert.Equal((uint)CC_Define.POWER_PLAN_INDEX.AUDIO, GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN));
                Assert.Equal("Audio", f.ActivePlan());
                Assert.Equal(2u, f.Written(0x0209)[2]);

                f.Forget(0x0400);
                f.Fire(f.Payload(7, 1));
                // A locked key writes nothing to wait for, so a fixed pause gives the daemon time
                // before checking that the plan and 0x0400 stayed untouched.
                Thread.Sleep(300);
                Assert.Equal((uint)CC_Define.POWER_PLAN_INDEX.AUDIO, GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN));
                Assert.Null(f.Written(0x0400));
            }
            finally
            {
                // Restores the no-adapter reply and flag so the tests after this one can step the
                // plan again.
                f.Reply(0x0206, "0 0 0 0 0 0 0");
                f.Set("IsTypeCAdapterIn", false);
            }
        }

        [Fact]
        public void ControlCenterKeyStartsWindowAndClearsEvent()
        {
            // Deleting the marker first means its reappearance proves the script was started by
            // this key press.
            File.Delete(Path.Combine(f.AppDir, "started.txt"));
            f.Forget(0x0400);
            f.Fire(f.Payload(8, 1));
            DaemonFixture.WaitFor(() => f.Written(0x0400) != null);
            DaemonFixture.WaitFor(() => File.Exists(Path.Combine(f.AppDir, "started.txt")));
            // Word 3 of the 0x0400 SET is 1 for this key, and the event watcher stops once the
            // window is started.
            Assert.Equal(1u, f.Written(0x0400)[3]);
            Assert.False((bool)f.Get("IsStartToHook"));
        }

        [Fact]
        public void WrongLengthPayloadIsLoggedAndDropped()
        {
            // The log file is shared by every run on the machine, so only the bytes appended after
            // this offset are searched.
            long start = new FileInfo(MyDebug.LogFile).Length;
            string firmware = f.Read("firmware.log"), messages = f.Read("messages");
            f.Fire(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 1 });        // a Control Center key, had it 32 bytes
            // Fire returns once the event file is taken, which is before the size check's log line
            // is guaranteed; the pause covers that.
            Thread.Sleep(300);
            Assert.Contains("Size Error!! Currrnt data size is 9", DaemonFixture.LogSince(start));
            Assert.Equal(firmware, f.Read("firmware.log"));
            Assert.Equal(messages, f.Read("messages"));
        }

        [Fact]
        public void FanBucketRules()
        {
            // Slot 1 holds the fixture's curve: CPU list 10..80 and GPU list 15..85, eight values
            // each.
            GMRegisty.SetRegistry(GMRegisty.UserFanCtrlIdFromRegistry, 1);
            f.Daemon.SetInitialFanControl();
            f.Reply(0x0207, "0 0 20 20 0 0 0");         // under 30: first bucket
            f.Daemon.GetHardwareInformation();
            Assert.Equal(new uint[] { 10, 15 }, new[] { f.Written(0x0205)[2], f.Written(0x0205)[3] });

            // A second read with the same temperatures must send no SET, which the deleted file
            // makes visible.
            f.Forget(0x0205);
            f.Daemon.GetHardwareInformation();            // unchanged readings: nothing sent
            Assert.Null(f.Written(0x0205));

            f.Reply(0x0207, "0 0 115 45 0 0 0");         // 110 or more: CPU keeps its speed
            f.Daemon.GetHardwareInformation();
            // CPU 115 keeps 10 and GPU 45 picks the GPU list's second value, 25.
            Assert.Equal(new uint[] { 10, 25 }, new[] { f.Written(0x0205)[2], f.Written(0x0205)[3] });
        }

        [Fact]
        public void ThreeFanPlatformRunsAnUnsavedSystemCurve()
        {
            // Word 2 of 52 in the 0x0201 reply is read by GetSupportStatus as a 3-fan platform.
            f.Reply(0x0201, "0x0200 0 52 0 0 0 0");
            f.Call("GetSupportStatus");
            try
            {
                GMRegisty.SetRegistry(GMRegisty.UserFanCtrlIdFromRegistry, 1);     // its system fan's slot, 4, was never saved
                f.Daemon.SetInitialFanControl();
                f.Reply(0x0207, "0 0 57 71 0 0 0");
                // The tick is called directly so one fan step runs now, without waiting for
                // timer2.
                f.Call("timer2_Tick", null, EventArgs.Empty);
                uint[] speeds = f.Written(0x0205);
                Assert.Equal(new uint[] { 30, 55, 0 }, new[] { speeds[2], speeds[3], speeds[4] });
            }
            finally
            {
                // Puts back the 2-fan reply and re-reads support so later fan tests see the
                // start's platform.
                f.Reply(0x0201, "0x0200 0 0 0 0 0 0");
                f.Call("GetSupportStatus");
            }
        }

        [Fact]
        public void ExitArgumentBroadcastsCloseAndEnds()
        {
            // A separate state folder keeps the child process's broadcasts out of the fixture's
            // messages file.
            string dir = Path.Combine(f.Dir, "exit");
            Directory.CreateDirectory(dir);
            string exe = typeof(ControlCenterDaemon.ControlCenterDaemon).Assembly.Location;
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" /exit") { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = Path.GetDirectoryName(exe) };
            start.EnvironmentVariables["CC_WMI_DIR"] = dir;
            using (Process daemon = Process.Start(start))
            {
                // Standard error is read to its end before waiting, so a full pipe cannot hold the
                // child back.
                string errors = daemon.StandardError.ReadToEnd();
                Assert.True(daemon.WaitForExit(30000));
                Assert.DoesNotContain("Exception", errors);
                Assert.Equal(0, daemon.ExitCode);
            }
            Assert.Contains("wParam=0x2 ", File.ReadAllText(Path.Combine(dir, "messages")));
        }

        [Fact]
        public void HandOverQuitStopsEventsAndStartResumesThem()
        {
            f.Daemon.RestartMonitorWMIEvent();
            f.Set("IsMonitorPowerPlan", true);
            // Writing QUIT makes the daemon stop its power-plan watch and store NORMAL again.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT);           // the window's write when it opens
            DaemonFixture.WaitFor(() => !(bool)f.Get("IsMonitorPowerPlan"));
            DaemonFixture.WaitFor(() => GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (uint)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);

            // While the window holds the hand-over, an event file dropped in the queue must stay
            // untaken.
            string queued = Path.Combine(f.Dir, "events/GMC_WMIEvent/queued");
            File.WriteAllText(queued, String.Join(" ", Array.ConvertAll(f.Payload(5, 0x9F), b => b.ToString("x2"))));
            Thread.Sleep(500);
            Assert.True(File.Exists(queued));

            string messages = f.Read("messages");
            // A START written to SQD resumes the watch, and the queued event is then handled,
            // adding a message.
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.SQD, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_START);     // and when it closes
            DaemonFixture.WaitFor(() => (bool)f.Get("IsMonitorPowerPlan"));
            DaemonFixture.WaitFor(() => GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (uint)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);
            DaemonFixture.WaitFor(() => !File.Exists(queued) && f.Read("messages").Length > messages.Length);
            // The private Tick delegate of the DispatcherTimer is read to count its handlers.
            var tick = (EventHandler)typeof(System.Windows.Threading.DispatcherTimer).GetField("Tick", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f.Get("timer2"));
            Assert.Single(tick.GetInvocationList());     // one fan step per tick, however often the setup ran

            // With the watcher stopped and cleared, a QUIT must still be answered with NORMAL.
            f.Daemon.StopMonitorWMIEvent();               // as a daemon started without /1 has it: no event watcher
            f.Set("watcher_acpi", null);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT);
            DaemonFixture.WaitFor(() => GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (uint)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);
            Thread.Sleep(300);                            // the stand-in's next poll (100 ms) sees NORMAL before the next write
        }

        [Fact]
        public void SecondStartBringsFirstToFrontAndOpensWindow()
        {
            f.Set("IsMonitorPowerPlan", true);
            string messages = f.Read("messages");
            File.Delete(Path.Combine(f.AppDir, "started.txt"));
            // Program.Main is run on a second STA thread in this process, as a second start of the
            // daemon.
            var main = typeof(ControlCenterDaemon.ControlCenterDaemon).Assembly.GetType("ControlCenterDaemon.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Exception thrown = null;
            var second = new Thread(() => { try { main.Invoke(null, null); } catch (Exception e) { thrown = e; } });
            second.SetApartmentState(ApartmentState.STA);
            second.Start();
            Assert.True(second.Join(10000));            // the closed form gets no message loop
            Assert.Null(thrown);
            // Only the messages appended by the second start are searched for the 0x1 broadcast.
            Assert.Contains("wParam=0x1 ", f.Read("messages").Substring(messages.Length));
            DaemonFixture.WaitFor(() => File.Exists(Path.Combine(f.AppDir, "started.txt")));
            DaemonFixture.WaitFor(() => !(bool)f.Get("IsMonitorPowerPlan"));     // the first daemon took the QUIT
            DaemonFixture.WaitFor(() => GMRegisty.GetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE) == (uint)GMRegisty.CC_CLOSE.CC_CLOSE_NORMAL);
        }

        [Fact]
        public void TrayMenuInStoredLanguageAndShowOpensWindow()
        {
            // The fixture stored language 1049 before start, and the menu's three texts come from
            // it.
            Menu.MenuItemCollection items = ((ContextMenu)f.Get("m_menu")).MenuItems;
            Assert.Equal(new[] { "Показать", "-", "Выход" }, new[] { items[0].Text, items[1].Text, items[2].Text });

            f.Daemon.RestartMonitorWMIEvent();
            f.Daemon.SetInitialFanControl();             // starts timer2
            File.Delete(Path.Combine(f.AppDir, "started.txt"));
            // Click uses Invoke, so it returns only after tray_show has run, and the timer and
            // flag are checked at once; the window start is awaited.
            f.Click("tray_show");
            Assert.False(((System.Windows.Threading.DispatcherTimer)f.Get("timer2")).IsEnabled);
            Assert.False((bool)f.Get("IsStartToHook"));
            DaemonFixture.WaitFor(() => File.Exists(Path.Combine(f.AppDir, "started.txt")));
        }

        [Fact]
        public void TrayExitKillsWindowAndCloses()
        {
            // A copy of /bin/sleep under the window's name stands in for an open window for 60
            // seconds.
            string window = Path.Combine(f.AppDir, "ControlCenter");
            File.Copy("/bin/sleep", window, true);
            Process.Start("chmod", "+x \"" + window + "\"").WaitForExit();
            Process ui = Process.Start(new ProcessStartInfo(window, "60") { UseShellExecute = false });
            f.Click("tray_exit");
            Assert.True(ui.WaitForExit(5000));
            // The UI thread ending shows the daemon closed; the fixture's Dispose then skips its
            // own Close.
            Assert.True(f.Ui.Join(10000));
        }
    }
}
