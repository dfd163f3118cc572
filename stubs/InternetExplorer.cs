// Stand-in for the Internet Explorer automation interop (SHDocVw), a Windows browser that can't be
// had here. It opens nothing: it writes each URL it is asked to open to standard output.
using System;

namespace SHDocVw
{
    public interface InternetExplorer
    {
        bool Visible { get; set; }

        void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
    }

    public class InternetExplorerClass : InternetExplorer
    {
        public bool Visible { get; set; }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            Console.WriteLine("Internet Explorer: " + URL);
        }
    }
}
