/*
 * Drives an Instrument from the command line and from standard input. Options are read first into
 * the instrument's product family, platform database and disk-access flag. An unknown option, or
 * one that lacks its value, prints the usage and returns 2. After Start, one summary line shows
 * the mode name, its measurements with the current one in brackets, the display's view types and
 * the export and import panel types. Each later input line either presses a menu key or is sent as
 * SCPI, and the messages from TakeMessages are printed after it. End of input disposes the
 * instrument and returns 0.
 */
using System;
using System.Globalization;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Keysight.SA.FrameworkCore;

namespace WimaxOfdma.Example
{
    /// <summary>
    /// The start: runs the mode in the stand-in analyzer, from typed SCPI lines and key presses.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            Instrument instrument = new Instrument();
            string measName = null;
            for (int i = 0; i < args.Length; i++)
            {
                // A case with a when guard matches only if its value follows. An option given last
                // with no value, or a --platform value without '=', falls to default and exits
                // with 2 before Start is reached.
                switch (args[i])
                {
                    case "--meas" when i + 1 < args.Length:
                        // The prefix ++i consumes the value, so the loop does not read it again as
                        // an option.
                        measName = args[++i];
                        break;
                    case "--family" when i + 1 < args.Length:
                        // The comparison is exact and case-sensitive, so "--family Manufacturing"
                        // or any other text selects GeneralPurpose.
                        instrument.ProductFamily = args[++i] == "manufacturing" ? ProductFamily.Manufacturing : ProductFamily.GeneralPurpose;
                        break;
                    case "--platform" when i + 1 < args.Length && args[i + 1].Contains('='):
                        // With a count of 2, only the first '=' splits, so "a=b=c" gives key "a"
                        // and value "b=c". The guard on the case ensures that both parts exist.
                        string[] entry = args[++i].Split('=', 2);
                        instrument.PlatformDatabase[entry[0]] = PlatformValue(entry[1]);
                        break;
                    case "--no-disk-access":
                        instrument.DiskAccessAllowed = false;
                        break;
                    default:
                        Console.Error.WriteLine("usage: [--meas NAME] [--family manufacturing] [--platform KEY=VALUE]... [--no-disk-access]");
                        return 2;
                }
            }

            instrument.Start(measName);
            string modeName = instrument.Mode.Name;
            // The current measurement is picked out by reference equality, and views and panels
            // are listed by their class names.
            Console.WriteLine("{0} | measurements: {1} | views: {2} | export: {3} | import: {4}",
                modeName,
                string.Join(" ", instrument.Mode.Measurements.Select(m => m == instrument.Mode.CurrentMeasurement ? "[" + m.Name + "]" : m.Name)),
                string.Join(" ", instrument.Display.Views.Select(v => v.GetType().Name)),
                string.Join(" ", instrument.SaveRecallService.Panels(SaveRecallPanelType.Export, modeName).Select(p => p.GetType().Name)),
                string.Join(" ", instrument.SaveRecallService.Panels(SaveRecallPanelType.Import, modeName).Select(p => p.GetType().Name)));
            PrintMessages(instrument);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Trimming comes before the prefix test, so "  key X" presses X. A bare "key"
                // fails the "key " test and is sent as SCPI instead.
                line = line.Trim();
                if (line.StartsWith("key "))
                {
                    // Only the first '=' splits. "key Center = 2e9" presses "Center" with "2e9",
                    // and a line without '=' presses the key with a null value.
                    string[] key = line.Substring(4).Split('=', 2);
                    instrument.PressKey(key[0].Trim(), key.Length > 1 ? key[1].Trim() : null);
                    Console.WriteLine(instrument.MenuText());
                }
                else if (line.Length > 0)
                {
                    string answer = instrument.Scpi(line);
                    // A null answer prints nothing; only a returned string is echoed.
                    if (answer != null)
                    {
                        Console.WriteLine(answer);
                    }
                }
                // Runs after every line read, blank ones included.
                PrintMessages(instrument);
            }
            instrument.Dispose();
            return 0;
        }

        /// <summary>
        /// Tries bool first, then an invariant-culture double, and otherwise keeps the text. "True"
        /// gives true because bool.TryParse ignores case. "1" and "1e6" give the doubles 1.0 and
        /// 1000000.0. "1,5" stays a string, because NumberStyles.Float does not allow a thousands
        /// separator.
        /// </summary>
        private static object PlatformValue(string text)
        {
            bool flag;
            double number;
            if (bool.TryParse(text, out flag))
            {
                return flag;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number;
            }
            return text;
        }

        private static void PrintMessages(Instrument instrument)
        {
            foreach (string message in instrument.TakeMessages())
            {
                Console.WriteLine("  ! " + message);
            }
        }
    }
}
