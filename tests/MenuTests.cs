/*
 * Drives the mode through its soft-key menus by label, checking readbacks, titles, enabled states
 * and key counts. It cross-checks the same settings through SCPI queries and data dictionary
 * values. Each test walks a path of presses, where each press opens the menu that the next label
 * must be found in.
 */
using System.Linq;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement;
using Agilent.SA.Types;
using Keysight.SA.FrameworkCore;
using Xunit;

namespace WimaxOfdma.Tests
{
    public class MenuTests
    {
        private static SoftKeyInfo Key(Instrument instrument, string label)
        {
            // Single fails the test if the current menu has no key with this label, or more than
            // one.
            return instrument.Menu.Keys.Single(k => k.LabelText1 == label);
        }

        private static void Press(Instrument instrument, params string[] labels)
        {
            foreach (string label in labels)
            {
                // The label doubles as the assert message, so a failed press names the key that
                // could not be pressed.
                Assert.True(instrument.PressKey(label), label);
            }
        }

        [Fact]
        public void DisplayShowsTheViewsAndAdjustsRecall()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                // With EVM started, the test expects ten views, the active view showing the
                // current measurement, and exactly one export panel and one import panel
                // registered under the mode name "802.16 OFDMA".
                Assert.Equal(10, instrument.Display.Views.Count);
                Assert.Same(instrument.Mode.CurrentMeasurement, instrument.Display.ActiveMeasurementView.Measurement);
                Assert.IsType<ExportPanel>(Assert.Single(instrument.SaveRecallService.Panels(SaveRecallPanelType.Export, "802.16 OFDMA")));
                Assert.IsType<ImportPanel>(Assert.Single(instrument.SaveRecallService.Panels(SaveRecallPanelType.Import, "802.16 OFDMA")));

                Press(instrument, "Recall");
                // After Recall, the menu text must list only the State key.
                Assert.Equal("Recall\n  State | ", instrument.MenuText());
            }
        }

        [Fact]
        public void ModeSetupMenusSetTheRadioAndFrame()
        {
            using (Instrument instrument = Host.Start())
            {
                Press(instrument, "Mode Setup");
                // Passing two labels picks a choice in one call. Choosing MS must also switch
                // ExternalGainValueSelection to ExtGain.Ms.
                Assert.True(instrument.PressKey("Radio Device", "MS"));
                Assert.Equal("MS", Key(instrument, "Radio Device").Readback);
                Assert.Equal(ExtGain.Ms, Host.Value(instrument, "ExternalGainValueSelection"));

                Press(instrument, "Radio Std");
                // Radio Std offers exactly two standards, in this order, with 802.16e-2005
                // selected at start.
                Assert.Equal(new[] { "802.16e-2005", "WiBro" }, instrument.Menu.Keys.Select(k => k.LabelText1));
                Assert.True(instrument.Menu.IsSelected(Key(instrument, "802.16e-2005")));
                Press(instrument, "WiBro");
                Assert.Equal("WiBro", instrument.Menu.Title);
                // Choosing a profile keeps the WiBro menu open. 4.375MHz must read back as a
                // nominal bandwidth of 4375000 Hz.
                Press(instrument, "Preset Profile", "4.375MHz");
                Assert.Equal("WiBro", instrument.Menu.Title);
                Assert.Equal("4375000", instrument.Scpi(":RAD:STAN:BAND:VAL?"));
                Assert.Equal("Bw4_375MHz", Key(instrument, "Preset Profile").Readback);

                // The fraction queries answer numerator and denominator as "28,25" and "1,4". The
                // 10 ms duration reads back in seconds as "0.01", and the readbacks list the keys
                // in menu order, with the downlink ratio given to three decimals and a percent
                // sign.
                Press(instrument, "FFT Size", "2048", "BW Ratio", "28/25", "Guard Interval", "1/4", "Frame Duration", "10 ms");
                Assert.True(instrument.PressKey("Downlink Ratio", "50"));
                Assert.Equal("28,25", instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC?"));
                Assert.Equal("1,4", instrument.Scpi(":RAD:STAN:GINT:RAT:FRAC?"));
                Assert.Equal("0.01", instrument.Scpi(":RAD:STAN:FDUR?"));
                Assert.Equal(
                    new[] { "Bw4_375MHz", "2048", "Ratio28by25", "OneQuarter", "Dur10ms", "50.000%" },
                    instrument.Menu.Keys.Select(k => k.Readback));

                // Return leads back to the standard choice, and the 802.16e-2005 profile menu has
                // 11 keys.
                Press(instrument, "Return", "802.16e-2005", "Preset Profile");
                Assert.Equal(11, instrument.Menu.Keys.Count);
                Press(instrument, "5MHz");
                Assert.Equal("802.16e-2005", instrument.Menu.Title);
                Assert.Equal("5000000", instrument.Scpi(":RAD:STAN:BAND:VAL?"));
                Assert.Empty(instrument.TakeMessages());
            }
        }

        [Fact]
        public void WiBroWideKeyFollowsTheMeasurement()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                Press(instrument, "Mode Setup", "Radio Std", "WiBro", "Preset Profile");
                // Under EVM the widest WiBro key is disabled, and pressing it fails without
                // changing the profile. Once MON is configured over SCPI, the same key must enable
                // and take effect.
                Assert.False(Key(instrument, "17.5MHz").Enabled);
                Assert.False(instrument.PressKey("17.5MHz"));
                Assert.Equal("Bw8_75MHz", instrument.Scpi(":RAD:STAN:WIBR?"));

                instrument.Scpi(":CONF:MON");
                Assert.True(Key(instrument, "17.5MHz").Enabled);
                Press(instrument, "17.5MHz");
                Assert.Equal("Bw17_5MHz", instrument.Scpi(":RAD:STAN:WIBR?"));
            }
        }
    }
}
