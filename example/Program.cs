// Runs the app as Unity and the Android app would: boots, then reads the app's calls from
// standard input, one a line (see Host.Execute), running frames as it goes.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Host.Start(Console.Out);
            Player.Run(1f);
            Host.ReportState();
            string line;
            while ((line = Console.ReadLine()) != null && Host.Execute(line))
            {
            }
        }
    }
}
