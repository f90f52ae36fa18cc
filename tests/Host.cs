/*
 * Builds a fresh Instrument for each test and reads raw parameter values from the mode's data
 * dictionary. Tests run one at a time because InstrumentServiceProvider and LicenseUtil keep
 * static state, which parallel instruments would overwrite for each other.
 */
using System;
using Keysight.SA.Data;
using Keysight.SA.FrameworkCore;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WimaxOfdma.Tests
{
    internal static class Host
    {
        /// <summary>
        /// Starts the mode in the stand-in instrument, after the given settings.
        /// </summary>
        public static Instrument Start(string measName = null, Action<Instrument> settings = null)
        {
            Instrument instrument = new Instrument();
            // Settings run before Start, so changes such as PlatformDatabase entries or
            // DiskAccessAllowed are already in place while the mode starts.
            settings?.Invoke(instrument);
            instrument.Start(measName);
            // Discards what was posted during start-up, so a test's later TakeMessages checks see
            // only what its own commands posted.
            instrument.TakeMessages();
            return instrument;
        }

        public static object Value(Instrument instrument, string key)
        {
            // Returns the boxed value, so callers compare it with enum values such as ExtGain.Bts
            // rather than with SCPI text.
            return ((IParameter)instrument.Mode.DataDictionary[key]).Value;
        }
    }
}
