using System;

namespace Common
{
    /// <summary>
    /// Class for debugging
    /// </summary>
    class Debug
    {
        private int intDebugLvl;

        public Debug(int debugLvl)
        {
            intDebugLvl = debugLvl;
            Common.ComObj.debugger = this;
        }

        /// <summary>
        /// prints a message in stdout, but depends on current debug level
        /// </summary>
        /// <param name="Msg">message to print</param>
        /// <param name="debugLvl">the debug level of the message, to prevent unnecessary information</param>
        public void PrintDebugMsg(String Msg, int debugLvl)
        {
            // Messages are printed only when their level is at or below the set level; level 0
            // shows none of the level 1 to 3 messages.
            if (intDebugLvl >= debugLvl)
            {
                System.Console.WriteLine("Debug (lvl " + debugLvl + "): " + Msg);
            }
        }

        /// <summary>
        /// gets or sets current debug level
        /// </summary>
        public int DebugLvl
        {
            get
            {
                return intDebugLvl;
            }
            set
            {
                intDebugLvl = value;
            }
        }
    }
}
