/*
 * Drives the mode through single SCPI lines and compares the query answers as strings. The tests
 * cover the radio standard, the two profile parameters Y05 and WIBR, the frame values those
 * profiles set, and the snapping of frame settings. They also cover refusal of wide profiles by
 * some measurements, gating advisories, external gain, preset behaviour and zone-map and mask
 * files. Many tests end with Assert.Empty on the messages, so any error posted on the way fails
 * them.
 */
using System;
using System.IO;
using System.Linq;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Keysight.SA.FrameworkCore;
using Xunit;

namespace WimaxOfdma.Tests
{
    public class ScpiTests
    {
        private static void AssertFrame(Instrument instrument, string nominalBw, string fftSize, string bwRatio)
        {
            // A profile sets all three of these together: the nominal bandwidth in Hz, the FFT
            // size and the bandwidth ratio.
            Assert.Equal(nominalBw, instrument.Scpi(":RAD:STAN:BAND:VAL?"));
            Assert.Equal(fftSize, instrument.Scpi(":RAD:STAN:BAND:NFFT?"));
            Assert.Equal(bwRatio, instrument.Scpi(":RAD:STAN:BAND:BWR?"));
        }

        [Fact]
        public void ProfileOfTheActiveStandardSetsTheFrame()
        {
            using (Instrument instrument = Host.Start())
            {
                // The standard starts as Ieee2005, so a Y05 profile applies at once: Bw5MHz gives
                // 5000000 Hz, a 512-point FFT and Ratio28by25.
                instrument.Scpi(":RAD:STAN:Y05 Bw5MHz");
                AssertFrame(instrument, "5000000", "512", "Ratio28by25");
                // Both the header and the enum argument are in lower case, and the test expects
                // them to match anyway.
                instrument.Scpi(":rad:stan:y05:prof bw7mhz");
                AssertFrame(instrument, "7000000", "1024", "Ratio8by7");
                Assert.Equal("8,7", instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC?"));

                // WIBR is set while Ieee2005 is active, so the frame keeps the 7 MHz values. The
                // stored WiBro profile only takes effect when the standard switches to WiBro,
                // giving 4375000 Hz and 512 points. Switching back to Ieee2005 brings back Y05's 7
                // MHz frame.
                instrument.Scpi(":RAD:STAN:WIBR Bw4_375MHz");
                AssertFrame(instrument, "7000000", "1024", "Ratio8by7");
                // This is the long form, with the optional SENSe node given; it must match the
                // same entry as the short form.
                instrument.Scpi(":SENSe:RADio:STANdard WiBro");
                AssertFrame(instrument, "4375000", "512", "Ratio8by7");
                instrument.Scpi(":SENSe:RADio:STANdard:WIBRo:PROFile Bw8_75MHz");
                AssertFrame(instrument, "8750000", "1024", "Ratio8by7");
                instrument.Scpi(":RAD:STAN Ieee2005");
                AssertFrame(instrument, "7000000", "1024", "Ratio8by7");
                Assert.Empty(instrument.TakeMessages());
            }
        }

        [Fact]
        public void FrameSettingsFollowEachOtherAndSnap()
        {
            using (Instrument instrument = Host.Start())
            {
                // An FFT size that is not offered snaps to a size that is: 1000 reads back as
                // 1024.
                instrument.Scpi(":RAD:STAN:BAND:NFFT 1000");
                Assert.Equal("1024", instrument.Scpi(":RAD:STAN:BAND:NFFT?"));

                instrument.Scpi(":RAD:STAN:BAND:BWR Ratio8by7");
                Assert.Equal("8,7", instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC?"));
                // FRAC selects the matching enum ratio. The ratio 3,2 matches no choice, so the
                // test expects the ratio to stay at Ratio28by25 with no message posted.
                instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC 28,25");
                Assert.Equal("Ratio28by25", instrument.Scpi(":RAD:STAN:BAND:BWR?"));
                instrument.Scpi(":RAD:STAN:BAND:BWR:FRAC 3,2");
                Assert.Equal("Ratio28by25", instrument.Scpi(":RAD:STAN:BAND:BWR?"));

                instrument.Scpi(":RAD:STAN:GINT:RAT OneQuarter");
                Assert.Equal("1,4", instrument.Scpi(":RAD:STAN:GINT:RAT:FRAC?"));
                // The guard interval fraction and its enum follow each other both ways: 1,16 reads
                // back as OneSixteenth.
                instrument.Scpi(":RAD:STAN:GINT:RAT:FRAC 1,16");
                Assert.Equal("OneSixteenth", instrument.Scpi(":RAD:STAN:GINT:RAT?"));

                // Frame durations snap: 0.0049 s reads back as 0.005 s. Setting 0.01 s must select
                // Dur10ms in the data dictionary.
                instrument.Scpi(":RAD:STAN:FDUR 0.0049");
                Assert.Equal("0.005", instrument.Scpi(":RAD:STAN:FDUR?"));
                instrument.Scpi(":RAD:STAN:FDUR 0.01");
                Assert.Equal(WimaxOfdmaFrameDuration.Dur10ms, Host.Value(instrument, "WimaxOfdmaFrameDurationEnum"));

                // Out-of-range values are clamped rather than refused: a downlink ratio of 150
                // reads back as 100, and 1000 Hz reads back as 31250 Hz. The closing Assert.Empty
                // requires that neither clamp posts a message.
                instrument.Scpi(":RAD:STAN:DRAT 50");
                Assert.Equal("50", instrument.Scpi(":RAD:STAN:DRAT?"));
                instrument.Scpi(":RAD:STAN:DRAT 150");
                Assert.Equal("100", instrument.Scpi(":RAD:STAN:DRAT?"));
                instrument.Scpi(":RAD:STAN:BAND:VAL 1000");
                Assert.Equal("31250", instrument.Scpi(":RAD:STAN:BAND:VAL?"));
                Assert.Empty(instrument.TakeMessages());
            }
        }

        [Fact]
        public void WideProfileOnAnIqMeasurementIsRefusedAndReverted()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                // Under EVM, Bw20MHz is refused with -108, and the profile and frame stay at
                // Bw10MHz, 1024 points and Ratio28by25.
                instrument.Scpi(":RAD:STAN:Y05 Bw20MHz");
                Assert.Contains(instrument.TakeMessages(), m => m.Contains("-108"));
                Assert.Equal("Bw10MHz", instrument.Scpi(":RAD:STAN:Y05?"));
                AssertFrame(instrument, "10000000", "1024", "Ratio28by25");

                instrument.Scpi(":RAD:STAN WiBro");
                // The WiBro profile follows the same rule: Bw17_5MHz is refused under EVM and the
                // profile stays at Bw8_75MHz.
                instrument.Scpi(":RAD:STAN:WIBR Bw17_5MHz");
                Assert.Contains(instrument.TakeMessages(), m => m.Contains("-108"));
                Assert.Equal("Bw8_75MHz", instrument.Scpi(":RAD:STAN:WIBR?"));
            }
        }

        [Fact]
        public void WideProfileOnASweptMeasurementDisablesTheIqMeasurements()
        {
            using (Instrument instrument = Host.Start())
            {
                // The default measurement accepts Bw20MHz without any message.
                instrument.Scpi(":RAD:STAN:Y05 Bw20MHz");
                Assert.Equal("Bw20MHz", instrument.Scpi(":RAD:STAN:Y05?"));
                Assert.Empty(instrument.TakeMessages());
                instrument.Scpi(":CONF:SEM");
                // With SEM current and the wide profile set, each of these four measurements is
                // refused with one -221 message, and SEM stays current. Going back to Bw10MHz lets
                // EVM be configured again.
                foreach (string iq in new[] { "EVM", "WAV", "PST", "PVT" })
                {
                    instrument.Scpi(":CONF:" + iq);
                    Assert.Equal("SEM", instrument.Mode.CurrentMeasurement.Name);
                }
                Assert.Equal(4, instrument.TakeMessages().Count(m => m.Contains("-221")));

                instrument.Scpi(":RAD:STAN:Y05 Bw10MHz");
                instrument.Scpi(":CONF:EVM");
                Assert.Equal("EVM", instrument.Mode.CurrentMeasurement.Name);
            }
        }

        [Fact]
        public void RadioStandardChangeChecksTheProfileAgain()
        {
            using (Instrument instrument = Host.Start())
            {
                // The wide Y05 profile does not block EVM while WiBro is the active standard.
                // Switching back to Ieee2005 under EVM posts -108 and resets Y05 to Bw10MHz.
                instrument.Scpi(":RAD:STAN:Y05 Bw20MHz");
                instrument.Scpi(":RAD:STAN WiBro");
                instrument.Scpi(":CONF:EVM");
                Assert.Equal("EVM", instrument.Mode.CurrentMeasurement.Name);

                instrument.Scpi(":RAD:STAN Ieee2005");
                Assert.Contains(instrument.TakeMessages(), m => m.Contains("-108"));
                Assert.Equal("Bw10MHz", instrument.Scpi(":RAD:STAN:Y05?"));

                // Under MON a wide WiBro profile is accepted, and then the switch to EVM is
                // refused, leaving MON current.
                instrument.Scpi(":CONF:MON");
                instrument.Scpi(":RAD:STAN WiBro");
                instrument.Scpi(":RAD:STAN:WIBR Bw17_5MHz");
                instrument.Scpi(":CONF:EVM");
                Assert.Equal("MON", instrument.Mode.CurrentMeasurement.Name);
            }
        }

        [Fact]
        public void TwentyEightMHzNeedsThe40MHzHardware()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                // Without DIFB40MAvailable in the platform database, Bw28MHz is not kept and the
                // profile stays at Bw10MHz.
                instrument.Scpi(":RAD:STAN:Y05 Bw28MHz");
                Assert.Equal("Bw10MHz", instrument.Scpi(":RAD:STAN:Y05?"));
            }
            // With the flag set before Start, Bw28MHz is accepted under EVM, giving 28000000 Hz,
            // 2048 points and Ratio8by7, with no message.
            using (Instrument instrument = Host.Start("EVM", i => i.PlatformDatabase["DIFB40MAvailable"] = true))
            {
                instrument.Scpi(":RAD:STAN:Y05 Bw28MHz");
                Assert.Equal("Bw28MHz", instrument.Scpi(":RAD:STAN:Y05?"));
                AssertFrame(instrument, "28000000", "2048", "Ratio8by7");
                Assert.Empty(instrument.TakeMessages());
            }
        }

        [Fact]
        public void GatedMeasurementsAdviseTheGateAndResetTheLimitsResult()
        {
            using (Instrument instrument = Host.Start("EVM"))
            {
                // Each of these four measurements posts exactly one gate advisory when configured.
                // TakeMessages drains the list, so each loop pass sees only its own message.
                foreach (string gated in new[] { "ACP", "SEM", "CHP", "OBW" })
                {
                    instrument.Scpi(":CONF:" + gated);
                    Assert.Equal(new[] { "Advisory: Gate required for valid results" }, instrument.TakeMessages());
                }
                instrument.Scpi(":CONF:SPUR");
                Assert.Empty(instrument.TakeMessages());
                // SPUR posts nothing, and afterwards the limit-fail query must read "1".
                Assert.Equal("1", instrument.Scpi(":CALC:CLIM:FAIL?"));
            }
        }

        [Fact]
        public void RadioDeviceSelectsTheExternalGain()
        {
            using (Instrument instrument = Host.Start())
            {
                // At start ExtGainEnum is Bts and ExtGainPreampDb is disabled. DEV then moves
                // ExternalGainValueSelection between Ms and Bts.
                Assert.Equal(ExtGain.Bts, Host.Value(instrument, "ExtGainEnum"));
                Assert.False(((IParameter)instrument.Mode.DataDictionary["ExtGainPreampDb"]).Enabled);
                instrument.Scpi(":RAD:STAN:DEV MobileStation");
                Assert.Equal("MobileStation", instrument.Scpi(":RAD:STAN:DEV?"));
                Assert.Equal(ExtGain.Ms, Host.Value(instrument, "ExternalGainValueSelection"));
                instrument.Scpi(":RAD:STAN:DEV BaseStation");
                Assert.Equal(ExtGain.Bts, Host.Value(instrument, "ExternalGainValueSelection"));
            }
        }

        [Fact]
        public void PresetRestoresTheDefaults()
        {
            using (Instrument instrument = Host.Start())
            {
                instrument.Scpi(":RAD:STAN WiBro");
                instrument.Scpi(":RAD:STAN:Y05 Bw5MHz");
                instrument.Scpi(":RAD:STAN:GINT:RAT OneQuarter");
                instrument.Scpi(":RAD:STAN:DRAT 20");
                instrument.Scpi(":RAD:STAN:DEV MobileStation");
                // After these changes, *RST must restore Ieee2005, Bw10MHz with its frame, a 1,8
                // guard interval, a downlink ratio of 61.771 and Bts gain. The preamp can then be
                // switched on without any message.
                instrument.Scpi("*RST");
                Assert.Equal("Ieee2005", instrument.Scpi(":RAD:STAN?"));
                Assert.Equal("Bw10MHz", instrument.Scpi(":RAD:STAN:Y05?"));
                AssertFrame(instrument, "10000000", "1024", "Ratio28by25");
                Assert.Equal("1,8", instrument.Scpi(":RAD:STAN:GINT:RAT:FRAC?"));
                Assert.Equal("61.771", instrument.Scpi(":RAD:STAN:DRAT?"));
                Assert.Equal(ExtGain.Bts, Host.Value(instrument, "ExternalGainValueSelection"));
                instrument.Scpi(":POW:GAIN:STAT ON");
                Assert.Equal("1", instrument.Scpi(":POW:GAIN:STAT?"));
                Assert.Empty(instrument.TakeMessages());
            }
        }

        [Fact]
        public void PresetWithoutPreampDisablesIt()
        {
            // PreampMaxFreq set to 0 before start means that, after *RST, turning the preamp on
            // and choosing a band each post "Preamp not installed". The state stays at 0.
            using (Instrument instrument = Host.Start(null, i => i.PlatformDatabase["PreampMaxFreq"] = 0d))
            {
                instrument.Scpi("*RST");
                instrument.Scpi(":POW:GAIN:STAT ON");
                instrument.Scpi(":POW:GAIN:BAND Full");
                Assert.Equal(2, instrument.TakeMessages().Count(m => m.Contains("Preamp not installed")));
                Assert.Equal("0", instrument.Scpi(":POW:GAIN:STAT?"));
            }
        }

        [Fact]
        public void MapAndMaskFilesLoadAndStoreInTheModeFolders()
        {
            // These paths follow SaveRecallHelper.GetDataDefaultDirectory for the SCPI name
            // WIMAXOFDMA, with masks in a subfolder. The SCPI lines give only bare file names,
            // which the test expects the mode to resolve against these folders.
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "WIMAXOFDMA", "data");
            string map = Path.Combine(data, "test-map.txt");
            string stored = Path.Combine(data, "test-stored.txt");
            string mask = Path.Combine(data, "masks", "test-mask.txt");
            // Creating the masks folder also creates the data folder above it, so both files below
            // can be written.
            Directory.CreateDirectory(Path.Combine(data, "masks"));
            File.WriteAllLines(map, new[] { "zone 1", "burst 2" });
            File.WriteAllText(mask, "mask");
            try
            {
                using (Instrument instrument = Host.Start())
                {
                    // ScpiTree strips the enclosing double quotes before the command runs. The
                    // loaded map lines must read back as a comma-separated list of quoted strings.
                    instrument.Scpi(":MMEM:LOAD:ZMAP \"test-map.txt\"");
                    Assert.Equal("\"zone 1\",\"burst 2\"", instrument.Scpi(":CALC:ZMAP:DATA?"));
                    instrument.Scpi(":MMEMory:STORe:ZMAP \"test-stored.txt\"");
                    Assert.Equal(new[] { "zone 1", "burst 2" }, File.ReadAllLines(stored));
                    instrument.Scpi(":MMEM:LOAD:MASK \"test-mask.txt\"");
                    Assert.Empty(instrument.TakeMessages());

                    // A missing map and a missing mask each post one -256 error.
                    instrument.Scpi(":MMEM:LOAD:ZMAP \"test-missing.txt\"");
                    instrument.Scpi(":MMEM:LOAD:MASK \"test-missing.txt\"");
                    Assert.Equal(2, instrument.TakeMessages().Count(m => m.Contains("-256")));
                }
                // With disk access turned off, all three MMEM headers must come back as -113,
                // which ScpiTree posts when no entry matches the header.
                using (Instrument instrument = Host.Start(null, i => i.DiskAccessAllowed = false))
                {
                    instrument.Scpi(":MMEM:LOAD:ZMAP \"test-map.txt\"");
                    instrument.Scpi(":MMEM:STOR:ZMAP \"test-stored.txt\"");
                    instrument.Scpi(":MMEM:LOAD:MASK \"test-mask.txt\"");
                    Assert.Equal(3, instrument.TakeMessages().Count(m => m.Contains("-113")));
                }
            }
            finally
            {
                // File.Delete does not throw for a file that is absent from an existing folder.
                // Cleanup therefore still runs if the store step never wrote its file.
                File.Delete(map);
                File.Delete(stored);
                File.Delete(mask);
            }
        }
    }
}
