/*
 * The GUIDs of the program's three Windows power schemes, which the window's installer creates and
 * MyPowerPlan activates.
 */
using System;

namespace ControlCenterSpace.BIOS
{
    public static class MyPowerPlanBase
    {
        public static readonly Guid POWER_NEW_HIGH_GUID = new Guid("7f5a4fea-b1b0-4a3c-b089-ae2139e06404");
        public static readonly Guid POWER_GAME_GUID = new Guid("6302caaf-6661-4051-99a6-382620f9fe81");
        public static readonly Guid POWER_AUDIO_GUID = new Guid("0fb7c6f0-550e-4d93-a7c9-dda58a74df7f");
    }
}
