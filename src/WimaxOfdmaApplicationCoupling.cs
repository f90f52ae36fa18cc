/*
 * Couples the mode's parameters through ValueChanged handlers. Under the 802.16e-2005 or WiBro
 * radio standard, the chosen preset profile sets nominal BW, FFT size and BW ratio from parallel
 * tables. The BW ratio and guard interval choices mirror list values that hold the fraction as
 * {numerator, denominator}, in both directions. The frame duration choice and its value in seconds
 * also mirror each other. CoupleParameters keeps every (parameter, handler) pair so that
 * UncoupleParameters detaches exactly those delegates. All tables are indexed by an enum's integer
 * value, so an entry must stay at the position of its enum member.
 */
using System;
using Agilent.SA.Types;
using Keysight.SA.Data;

namespace Agilent.SA.WimaxOfdma
{
    public partial class WimaxOfdmaApplication
    {
        #region Preset profiles
        // Nominal BW, FFT size and BW ratio of the 802.16e-2005 profiles, in the order of WimaxOfdmaPredefBW05.
        private static readonly double[] s_nominalBw2005 = { 1.25e6, 3.5e6, 5e6, 7e6, 8.75e6, 10e6, 14e6, 15e6, 17.5e6, 20e6, 28e6 };
        /// <summary>
        /// Example: Bw10MHz is index 5, which gives 10e6, an FFT size of 1024 and Ratio28by25.
        /// </summary>
        private static readonly int[] s_fftSize2005 = { 128, 512, 512, 1024, 1024, 1024, 2048, 2048, 2048, 2048, 2048 };
        private static readonly WimaxOfdmaBwRatio[] s_bwRatio2005 =
        {
            WimaxOfdmaBwRatio.Ratio28by25, WimaxOfdmaBwRatio.Ratio8by7, WimaxOfdmaBwRatio.Ratio28by25, WimaxOfdmaBwRatio.Ratio8by7,
            WimaxOfdmaBwRatio.Ratio8by7, WimaxOfdmaBwRatio.Ratio28by25, WimaxOfdmaBwRatio.Ratio8by7, WimaxOfdmaBwRatio.Ratio28by25,
            WimaxOfdmaBwRatio.Ratio8by7, WimaxOfdmaBwRatio.Ratio28by25, WimaxOfdmaBwRatio.Ratio8by7
        };

        // The WiBro profiles, in the order of WimaxOfdmaPredefWibro; all of them use BW ratio 8/7.
        private static readonly double[] s_nominalBwWiBro = { 4.375e6, 8.75e6, 17.5e6 };
        /// <summary>
        /// Example: Bw8_75MHz is index 1, which gives 8.75e6 and an FFT size of 1024, with BW ratio
        /// 8/7.
        /// </summary>
        private static readonly int[] s_fftSizeWiBro = { 512, 1024, 2048 };
        #endregion

        #region Choices and their values
        // In the order of WimaxOfdmaBwRatio, WimaxOfdmaGuardInterval and WimaxOfdmaFrameDuration.
        private static readonly int[][] s_bwRatioFractions = { new[] { 8, 7 }, new[] { 28, 25 } };
        /// <summary>
        /// Each inner array is {numerator, denominator}, so OneEighth, at index 2, is {1, 8}.
        /// </summary>
        private static readonly int[][] s_guardIntervalFractions = { new[] { 1, 32 }, new[] { 1, 16 }, new[] { 1, 8 }, new[] { 1, 4 } };
        /// <summary>
        /// Values are in seconds, so Dur5ms, at index 3, is 0.005.
        /// </summary>
        private static readonly double[] s_frameDurations = { 0.002, 0.0025, 0.004, 0.005, 0.008, 0.01, 0.0125, 0.02 };
        #endregion

        /// <summary>
        /// The lambdas are stored here because a newly written lambda is a different delegate and
        /// could not be removed with -=.
        /// </summary>
        private (IParameter Parameter, EventHandler Handler)[] m_couplings;

        /// <summary>
        /// Hooks the parameters that follow each other: the profile of the active radio standard sets
        /// nominal BW, FFT size and BW ratio; each choice and its value follow each other both ways.
        /// </summary>
        private void CoupleParameters()
        {
            m_couplings = new (IParameter, EventHandler)[]
            {
                (m_radioStandard, ApplyPresetProfile),
                (m_preDefBw2005, ApplyPresetProfile),
                (m_predefBwWiBro, ApplyPresetProfile),
                (m_bwRatio, (sender, e) => m_bwRatioList.Value = new ListValue(s_bwRatioFractions[Convert.ToInt32(m_bwRatio.Value)])),
                (m_bwRatioList, (sender, e) => SelectFraction(m_bwRatio, s_bwRatioFractions, m_bwRatioList.Value)),
                (m_guardInterval, (sender, e) => m_guardIntervalList.Value = new ListValue(s_guardIntervalFractions[Convert.ToInt32(m_guardInterval.Value)])),
                (m_guardIntervalList, (sender, e) => SelectFraction(m_guardInterval, s_guardIntervalFractions, m_guardIntervalList.Value)),
                (m_frameDurationFp, (sender, e) => m_frameDuration.Value = s_frameDurations[Convert.ToInt32(m_frameDurationFp.Value)]),
                (m_frameDuration, FrameDuration_ValueChanged)
            };
            foreach ((IParameter parameter, EventHandler handler) in m_couplings)
            {
                parameter.ValueChanged += handler;
            }
        }

        private void UncoupleParameters()
        {
            // The null check makes uncoupling before CoupleParameters has run do nothing.
            if (m_couplings != null)
            {
                foreach ((IParameter parameter, EventHandler handler) in m_couplings)
                {
                    parameter.ValueChanged -= handler;
                }
            }
        }

        /// <summary>
        /// Runs when the standard or either profile choice changes, and always applies the profile
        /// of the active standard. Changing the 2005 profile while WiBro is active therefore
        /// reapplies the WiBro profile. Under TMOFF neither branch matches, so nominal BW, FFT size
        /// and BW ratio keep their values. Example: WiBro with Bw17_5MHz gives 17.5e6, 2048 and
        /// 8/7.
        /// </summary>
        private void ApplyPresetProfile(object sender, EventArgs e)
        {
            if (m_radioStandard.Value.Equals(WimaxOfdmaRadioStandard.Ieee2005))
            {
                int profile = Convert.ToInt32(m_preDefBw2005.Value);
                SetProfile(s_nominalBw2005[profile], s_fftSize2005[profile], s_bwRatio2005[profile]);
            }
            else if (m_radioStandard.Value.Equals(WimaxOfdmaRadioStandard.WiBro))
            {
                int profile = Convert.ToInt32(m_predefBwWiBro.Value);
                SetProfile(s_nominalBwWiBro[profile], s_fftSizeWiBro[profile], WimaxOfdmaBwRatio.Ratio8by7);
            }
        }

        /// <summary>
        /// Setting m_bwRatio here goes through its own coupling, so m_bwRatioList follows the
        /// profile as well.
        /// </summary>
        private void SetProfile(double nominalBw, int fftSize, WimaxOfdmaBwRatio bwRatio)
        {
            m_nominalBw.Value = nominalBw;
            m_fftSize.Value = fftSize;
            m_bwRatio.Value = bwRatio;
        }

        /// <summary>
        /// Selects the choice whose fraction this is; a fraction that no choice has leaves the choice as it is.
        /// </summary>
        private static void SelectFraction(IEnumParameter choice, int[][] fractions, ListValue fraction)
        {
            // Matches by element-wise ListValue equality, so {1, 16} finds index 1, which is
            // OneSixteenth.
            int index = Array.FindIndex(fractions, f => new ListValue(f).Equals(fraction));
            if (index >= 0)
            {
                // Enum.ToObject with the runtime type of the current value builds a member of the
                // same enum from the index, so one method serves both BW ratio and guard interval.
                // This needs choice.Value to be non-null.
                choice.Value = Enum.ToObject(choice.Value.GetType(), index);
            }
        }

        private void FrameDuration_ValueChanged(object sender, EventArgs e)
        {
            // The match is exact on doubles: 0.005 selects Dur5ms, while a duration not in the
            // table, such as 0.003, leaves the choice unchanged.
            int index = Array.IndexOf(s_frameDurations, m_frameDuration.Value);
            if (index >= 0)
            {
                m_frameDurationFp.Value = (WimaxOfdmaFrameDuration)index;
            }
        }

        #region MMEM nodes
        private void AddMmemLoadNode()
        {
            _scpiTree.Add(":MMEMory:LOAD:ZMAP", DoLoadZmap, null);
        }

        private void AddMmemStoreNode()
        {
            _scpiTree.Add(":MMEMory:STORe:ZMAP", DoStoreZmap, null);
        }

        private void AddMmemLoadMASKNode()
        {
            _scpiTree.Add(":MMEMory:LOAD:MASK", DoLoadPresetMask, null);
        }
        #endregion
    }
}
