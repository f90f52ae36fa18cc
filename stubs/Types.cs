// Stand-in for the analyzer framework: its enumerations.
namespace Agilent.SA.Types
{
    public enum RadioDevice { BaseStation, MobileStation }
    public enum ExtGain { Bts, Ms }
    public enum OnOffAuto { Off, On, Auto }
    public enum AutoMan { Auto, Man }
    public enum PowRfRangeOptCommandType { Off }
    public enum PreampBand { Low, Full }
    public enum SignalInput { RF }
    public enum ProductFamily { GeneralPurpose, Manufacturing }
    public enum XFamilyMarket { Manufacturing, Production }
}
