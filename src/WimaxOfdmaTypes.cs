namespace Agilent.SA.Types
{
    /// <summary>
    /// Radio standards of the mode.
    /// </summary>
    public enum WimaxOfdmaRadioStandard
    {
        Ieee2005,
        WiBro,
        TMOFF
    }

    /// <summary>
    /// Preset profiles of 802.16e-2005.
    /// </summary>
    public enum WimaxOfdmaPredefBW05
    {
        Bw1_25MHz,
        Bw3_5MHz,
        Bw5MHz,
        Bw7MHz,
        Bw8_75MHz,
        Bw10MHz,
        Bw14MHz,
        Bw15MHz,
        Bw17_5MHz,
        Bw20MHz,
        Bw28MHz
    }

    /// <summary>
    /// Preset profiles of WiBro.
    /// </summary>
    public enum WimaxOfdmaPredefWibro
    {
        Bw4_375MHz,
        Bw8_75MHz,
        Bw17_5MHz
    }

    /// <summary>
    /// Ratios of sampling frequency to nominal bandwidth.
    /// </summary>
    public enum WimaxOfdmaBwRatio
    {
        Ratio8by7,
        Ratio28by25
    }

    /// <summary>
    /// Guard intervals as a fraction of the useful symbol time.
    /// </summary>
    public enum WimaxOfdmaGuardInterval
    {
        OneThirtySecond,
        OneSixteenth,
        OneEighth,
        OneQuarter
    }

    /// <summary>
    /// Frame durations.
    /// </summary>
    public enum WimaxOfdmaFrameDuration
    {
        Dur2ms,
        Dur2_5ms,
        Dur4ms,
        Dur5ms,
        Dur8ms,
        Dur10ms,
        Dur12_5ms,
        Dur20ms
    }
}
