/*
 * Checks what Host.Start produces for each product family: the list of measurements and its order,
 * the starting measurement, one display view per measurement, and the default radio-standard and
 * frequency values read back over SCPI. The last test sends SCPI setters after the instrument is
 * disposed and checks that settings which depend on them no longer change.
 */
using System.Linq;
using Agilent.SA.Types;
using Keysight.SA.FrameworkCore;
using Xunit;

namespace WimaxOfdma.Tests
{
    public class StartTests
    {
        [Fact]
        public void GeneralFamilyStartsAllMeasurementsWithTheDefaults()
        {
            using (Instrument instrument = Host.Start())
            {
                // The order matters here, because the measurement list is compared element by
                // element.
                string[] names = { "CHP", "ACP", "SEM", "SPUR", "OBW", "PVT", "EVM", "PST", "MON", "WAV" };
                Assert.Equal(names, instrument.Mode.Measurements.Select(m => m.Name));
                Assert.Equal("MON", instrument.Mode.CurrentMeasurement.Name);
                // Both sides are sorted, so this checks only that the views cover the same
                // measurements, not their order.
                Assert.Equal(names.OrderBy(n => n), instrument.Display.Views.Select(v => v.Measurement.Name).OrderBy(n => n));
                Assert.Equal("Ieee2005", instrument.Scpi(":RAD:STAN?"));
                Assert.Equal("Bw10MHz", instrument.Scpi(":RAD:STAN:Y05?"));
                Assert.Equal("1024", instrument.Scpi(":RAD:STAN:BAND:NFFT?"));
                Assert.Equal("Ratio28by25", instrument.Scpi(":RAD:STAN:BAND:BWR?"));
                Assert.Equal("28,25", instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC?"));
                Assert.Equal("OneEighth", instrument.Scpi(":RAD:STAN:GINT:RAT?"));
                Assert.Equal("1,8", instrument.Scpi(":RAD:STAN:GINT:RAT:FRAC?"));
                Assert.Equal("0.005", instrument.Scpi(":RAD:STAN:FDUR?"));
                Assert.Equal("61.771", instrument.Scpi(":RAD:STAN:DRAT?"));
                // 10000000 is 10 MHz in hertz, the same bandwidth as the Bw10MHz default read
                // above.
                Assert.Equal("10000000", instrument.Scpi(":RAD:STAN:BAND:VAL?"));
                Assert.Equal("1000000000", instrument.Scpi(":FREQ:CENT?"));
            }
        }

        [Fact]
        public void StartsInTheMeasurementNamed()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                Assert.Equal("EVM", instrument.Mode.CurrentMeasurement.Name);
            }
        }

        [Fact]
        public void ManufacturingFamilyStartsFourMeasurementsOnChp()
        {
            // Passing null as the name leaves the starting measurement to the family default,
            // which is expected to be CHP. The lambda sets the product family.
            using (Instrument instrument = Host.Start(null, i => i.ProductFamily = ProductFamily.Manufacturing))
            {
                Assert.Equal(new[] { "CHP", "ACP", "SEM", "EVM" }, instrument.Mode.Measurements.Select(m => m.Name));
                Assert.Equal("CHP", instrument.Mode.CurrentMeasurement.Name);
                Assert.Equal(4, instrument.Display.Views.Count);
            }
        }

        [Fact]
        public void DisposedModeRunsNoneOfItsHandlers()
        {
            Instrument instrument = Host.Start();
            // This is set before Dispose, so the bandwidth expected below is the 20 MHz value in
            // hertz.
            instrument.Scpi(":RAD:STAN:Y05 Bw20MHz");
            instrument.Dispose();
            instrument.Scpi(":RAD:STAN WiBro");
            instrument.Scpi(":RAD:STAN:DEV MobileStation");
            Assert.Equal("20000000", instrument.Scpi(":RAD:STAN:BAND:VAL?"));
            // The gain selection stays Bts even though the device was set to MobileStation after
            // disposal.
            Assert.Equal(ExtGain.Bts, Host.Value(instrument, "ExternalGainValueSelection"));
            instrument.Scpi(":CONF:EVM");
            Assert.Equal("MON", instrument.Mode.CurrentMeasurement.Name);
        }
    }
}
