/*
 * One ControlCenterDaemon for the daemon tests, run as "ControlCenterDaemon.exe /1" would run it: on its own
 * Windows Forms thread, over a machine made of the System.Management stand-in's state folder (CC_WMI_DIR) and a
 * test registry key. Helpers queue firmware events and read the machine's state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ControlCenterSpace;
using ControlCenterSpace.BIOS;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace ControlCenter.Tests
{
    public class DaemonFixture : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "cc-daemon-tests-" + Process.GetCurrentProcess().Id);
        public readonly string AppDir;
        public ControlCenterDaemon.ControlCenterDaemon Daemon;
        public readonly Thread Ui;
        public readonly uint StartPlan;
        public readonly string StartActivePlan;
        private readonly string oldDirectory = Environment.CurrentDirectory;

        public DaemonFixture()
        {
            AppDir = Path.Combine(Dir, "app");
            Directory.CreateDirectory(Path.Combine(Dir, @"events/GMC_WMIEvent"));
            Directory.CreateDirectory(AppDir);
            Reply(0x0201, "0x0200 0 0 0 0 0 0");        // user fan level, 2-fan platform
            Reply(0x0202, "0 0 0 0 0 1 0");             // camera hotkey, camera on; no DDS
            Reply(0x0203, "0 0 3 1 3 0 0");             // integrated only, HDMI
            Reply(0x0206, "0 0 0 0 0 0 0");             // no Type-C adapter
            File.WriteAllLines(Path.Combine(Dir, "devices"), new[] {
                @"USB\VID_0C45&PID_6A14\6&1&0|Integrated Camera|USB\VID_0C45&PID_6A14&REV_0100;USB\VID_0C45&PID_6A14|0",     // as in Camera.ini
                @"PCI\VEN_10DE&DEV_1F95\4&1&0|NVIDIA GPU|PCI\VEN_10DE&DEV_1F95&REV_A1;PCI\VEN_10DE&DEV_1F95&CC_030200|22" });
            File.WriteAllLines(Path.Combine(Dir, "powerplans"), new[] {
                "{381b4222-f694-41f0-9685-ff5bb260df2e}|Balanced|True",
                "{" + MyPowerPlanBase.POWER_NEW_HIGH_GUID + "}|High|False", "{" + MyPowerPlanBase.POWER_GAME_GUID + "}|Gaming|False",
                "{" + MyPowerPlanBase.POWER_AUDIO_GUID + "}|Audio|False" });
            // The window the daemon starts: a harmless script that notes its start.
            File.WriteAllText(Path.Combine(AppDir, "ControlCenter.exe"), "#!/bin/sh\necho started >> started.txt\n");
            Process.Start("chmod", "+x \"" + Path.Combine(AppDir, "ControlCenter.exe") + "\"").WaitForExit();
            Environment.CurrentDirectory = AppDir;
            Environment.SetEnvironmentVariable("CC_WMI_DIR", Dir);

            // Per test run: other runs may share this machine's registry.
            GMRegisty.KeyName = @"SOFTWARE\ControlCenterDaemonTests" + Process.GetCurrentProcess().Id;
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(GMRegisty.KeyName, false);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.CONTROLCENTER_CLOSE, (uint)GMRegisty.CC_CLOSE.CC_CLOSE_QUIT);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.OEMMODE, 1);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.POWERPLAN, (uint)CC_Define.POWER_PLAN_INDEX.AUDIO);
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.LANGUAGE, 1049);
            GMRegisty.SetRegistry(GMRegisty.UserFanCtrlEnableFromRegistry, 1);
            GMRegisty.SetRegistry(GMRegisty.UserFanCtrlIdFromRegistry, 1);
            GMRegisty.SetFanStrToRegistry(1, "10,20,30,40,50,60,70,80;15,25,35,45,55,65,75,85");
            GMRegisty.SetRegistry(GMRegisty.REG_MAIN.LED_POLICY, (uint)GMRegisty.REG_LED_MODULE.AUDIO);
            GMRegisty.SetRegistryStr((byte)GMRegisty.REG_LED_MODULE.AUDIO, "1000FFFF;1000FFFF;10FF0000;1000FF00;100000FF");

            // As Program.Main runs it, with "/1" on the command line.
            var started = new ManualResetEvent(false);
            Ui = new Thread(() =>
            {
                // Started once ControlCenterDaemon_Load has run: under Mono it ends in the power status exception.
                Application.ThreadException += (s, e) => { MyDebug.show("ThreadException: " + e.Exception.Message); started.Set(); };
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                Daemon = new ControlCenterDaemon.ControlCenterDaemon();
                Daemon.Load += (s, e) => started.Set();
                object argu = Get("m_argu");
                argu.GetType().GetField("is_launch_first_time").SetValue(argu, 1);
                Application.Run(Daemon);
            });
            Ui.SetApartmentState(ApartmentState.STA);
            Ui.Start();
            Assert.True(started.WaitOne(30000), "daemon started");
            StartPlan = GMRegisty.GetRegistry(GMRegisty.REG_MAIN.POWERPLAN);
            StartActivePlan = ActivePlan();
            // Under Mono ControlCenterDaemon_Load stops at the power status, before its last step.
            Call("WatchRegistry");
        }

        public object Get(string field)
        {
            return typeof(ControlCenterDaemon.ControlCenterDaemon).GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Daemon);
        }

        public void Set(string field, object value)
        {
            typeof(ControlCenterDaemon.ControlCenterDaemon).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(Daemon, value);
        }

        public object Call(string method, params object[] args)
        {
            return typeof(ControlCenterDaemon.ControlCenterDaemon).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Daemon, args);
        }

        /// <summary>Runs a method on the daemon's window thread, as a click does.</summary>
        public void Click(string method)
        {
            Daemon.Invoke((Action)(() => Call(method, Daemon, EventArgs.Empty)));
        }

        /// <summary>A 32-byte payload with byte index = value; byte 0 is the backlight level the daemon holds.</summary>
        public byte[] Payload(int index, byte value)
        {
            byte[] payload = new byte[32];
            payload[0] = (byte)Get("Event_Alpha");
            payload[index] = value;
            return payload;
        }

        /// <summary>
        /// Queues a firmware event and waits until the daemon has taken it. The log is no witness of the handling:
        /// every test run on this machine writes the same log file.
        /// </summary>
        public void Fire(byte[] payload)
        {
            if (!(bool)Get("IsStartToHook"))
                Daemon.RestartMonitorWMIEvent();
            string file = Path.Combine(Dir, "events/GMC_WMIEvent/" + DateTime.Now.Ticks);
            File.WriteAllText(file, String.Join(" ", payload.Select(b => b.ToString("x2"))));
            WaitFor(() => !File.Exists(file));
        }

        public static string LogSince(long start)
        {
            using (var stream = new FileStream(MyDebug.LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = start;
                return new StreamReader(stream).ReadToEnd();
            }
        }

        public void Reply(int code, string words)
        {
            Directory.CreateDirectory(Path.Combine(Dir, "firmware"));
            File.WriteAllText(Path.Combine(Dir, "firmware/get-" + code.ToString("X4")), words);
        }

        /// <summary>a0..a6 of the last SET of code, or null.</summary>
        public uint[] Written(int code)
        {
            string file = Path.Combine(Dir, "firmware/set-" + code.ToString("X4"));
            if (!File.Exists(file))
                return null;
            return File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(w => Convert.ToUInt32(w, 16)).ToArray();
        }

        public void Forget(int code)
        {
            File.Delete(Path.Combine(Dir, "firmware/set-" + code.ToString("X4")));
        }

        public string Read(string name)
        {
            string file = Path.Combine(Dir, name);
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        /// <summary>The device's ConfigManagerErrorCode: 0 enabled, 22 disabled.</summary>
        public string DeviceState(string name)
        {
            return File.ReadAllLines(Path.Combine(Dir, "devices")).Select(l => l.Split('|')).First(f => f[1] == name)[3];
        }

        public string ActivePlan()
        {
            return File.ReadAllLines(Path.Combine(Dir, "powerplans")).Select(l => l.Split('|')).First(f => f[2] == "True")[1];
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        public void Dispose()
        {
            if (Ui.IsAlive)
            {
                Daemon.Invoke((Action)Daemon.Close);
                Ui.Join(10000);
            }
            Environment.CurrentDirectory = oldDirectory;
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(GMRegisty.KeyName, false);
            Directory.Delete(Dir, true);
        }
    }

    [CollectionDefinition("Daemon")]
    public class DaemonCollection : ICollectionFixture<DaemonFixture>
    {
    }

    /// <summary>Runs a class's tests in source order: the tray's Exit closes the daemon, so it comes last.</summary>
    public class SourceOrderer : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => ((IReflectionMethodInfo)t.TestMethod.Method).MethodInfo.MetadataToken);
        }
    }
}
