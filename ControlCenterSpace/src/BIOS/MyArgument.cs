/*
 * Counts the recognised switches on the process command line into public counters, so callers can
 * see whether each switch appeared and how often; the counters stay 0 until parse_args has run.
 */
using System;

namespace ControlCenterSpace.BIOS
{
    internal class MyArgument
    {
        /// <summary>
        ///     参数 /i， /u， /1， /exit， /pt 出现的次数
        /// </summary>
        public int is_install = 0;

        public int is_uninstall = 0;
        public int is_launch_first_time = 0;
        public int is_close_program = 0;
        public int is_PT_mode = 0;


        /// <summary>
        ///     统计参数 /i， /u， /1， /exit， /pt 的出现次数。
        /// </summary>
        public bool parse_args()
        {
            // i only serves to skip element 0, which Environment.GetCommandLineArgs fills with the
            // program name.
            var i = 0;

            // 使用this.Environment.GetCommandLineArgs()获取命令行参数列表
            foreach (var cmd_line in Environment.GetCommandLineArgs())
            {
                // The first argment is always program name
                if (i == 0)
                {
                    i++;
                    continue;
                }

                //-----------------------------------------------------------------
                var cmd_l = cmd_line.ToLower();
                MyDebug.show("cmd_l = " + cmd_l);

                // Matching is exact after ToLower, so "/I" counts as /i while "-i" or "/install"
                // count nothing; e.g. "/I /pt /i" gives is_install 2 and is_PT_mode 1. Nothing
                // resets the counters, so a second call adds the same counts again.
                if (cmd_l == "/i")
                {
                    is_install++;
                }
                else if (cmd_l == "/u")
                {
                    is_uninstall++;
                }
                else if (cmd_l == "/1")
                {
                    is_launch_first_time++;
                }
                else if (cmd_l == "/exit")
                {
                    is_close_program++;
                }
                else if (cmd_l == "/pt")
                {
                    is_PT_mode++;
                }
                i++; //go next parameter
            }
            return true;
        }

      
    }
}
