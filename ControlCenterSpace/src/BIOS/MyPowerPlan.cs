/*
 * The program's power schemes as Windows power plans (WMI Win32_PowerPlan in root\cimv2\power): which one is
 * active, activating one, and which of them are present.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace ControlCenterSpace.BIOS
{
    public class MyPowerPlan
    {
        /// <summary>The numbers are the slots of m_choose_guid.</summary>
        public enum SCHEME_SELECT
        {
            CHOOSE_CUS_H = 0,
            CHOOSE_CUS_GAMING = 1,
            CHOOSE_CUS_AUDIO = 2,
            CHOOSE_UNKNOWN = 3,
        }

        /// <summary>Windows' own Balanced scheme, present on every Windows: the one the installer copies.</summary>
        private static readonly Guid BALANCED_GUID = new Guid("381b4222-f694-41f0-9685-ff5bb260df2e");

        private static readonly Guid[] m_scheme_guid = { MyPowerPlanBase.POWER_NEW_HIGH_GUID, MyPowerPlanBase.POWER_GAME_GUID, MyPowerPlanBase.POWER_AUDIO_GUID };

        /// <summary>
        /// Filled by init_scheme_guid: 0 high, 1 gaming, 2 audio (the schemes present), 5 the scheme the installer
        /// copies; Guid.Empty where absent.
        /// </summary>
        public Guid[] m_choose_guid = new Guid[6];

        /// <summary>The active plan when it is one of the three schemes; setting it activates that scheme.</summary>
        public SCHEME_SELECT MyScheme
        {
            get
            {
                foreach (ManagementObject plan in Plans())
                {
                    if ((bool)plan["IsActive"])
                    {
                        int i = Array.IndexOf(m_scheme_guid, PlanGuid(plan));
                        return i < 0 ? SCHEME_SELECT.CHOOSE_UNKNOWN : (SCHEME_SELECT)i;
                    }
                }
                return SCHEME_SELECT.CHOOSE_UNKNOWN;
            }
            set
            {
                MyDebug.show(String.Format("MyPowerPlan activate {0}", value));
                foreach (ManagementObject plan in Plans())
                {
                    if (PlanGuid(plan) == m_scheme_guid[(int)value])
                    {
                        plan.InvokeMethod("Activate", null);
                        return;
                    }
                }
                MyDebug.show(String.Format("MyPowerPlan: no power plan for {0}", value));
            }
        }

        public void init_scheme_guid()
        {
            List<Guid> present = new List<Guid>();
            foreach (ManagementObject plan in Plans())
            {
                present.Add(PlanGuid(plan));
            }
            for (int i = 0; i < m_scheme_guid.Length; i++)
            {
                m_choose_guid[i] = present.Contains(m_scheme_guid[i]) ? m_scheme_guid[i] : Guid.Empty;
            }
            m_choose_guid[5] = present.Contains(BALANCED_GUID) ? BALANCED_GUID : Guid.Empty;
            MyDebug.show(String.Format("init_scheme_guid: high {0}, gaming {1}, audio {2}, source {3}",
                m_choose_guid[0], m_choose_guid[1], m_choose_guid[2], m_choose_guid[5]));
        }

        private static ManagementObjectCollection Plans()
        {
            return new ManagementObjectSearcher(@"root\cimv2\power", "SELECT * FROM Win32_PowerPlan").Get();
        }

        /// <summary>InstanceID is "Microsoft:PowerPlan\{GUID}".</summary>
        private static Guid PlanGuid(ManagementObject plan)
        {
            string id = (string)plan["InstanceID"];
            return new Guid(id.Substring(id.LastIndexOf('\\') + 1));
        }
    }
}
