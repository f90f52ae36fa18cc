// Stand-in for the analyzer framework: utilities, product and licence settings, folders and SCPI strings.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Agilent.SA.Types;
using Keysight.SA.Data;

namespace Agilent.SA.Utils
{
    public static class AssertUtil
    {
        public static void DebugAssert(string location, bool condition)
        {
            Debug.Assert(condition, location);
        }
    }

    /// <summary>
    /// The AssemblyMetadata of the assembly that creates it.
    /// </summary>
    public class AssemblySettings
    {
        private readonly Assembly m_assembly;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssemblySettings()
        {
            m_assembly = Assembly.GetCallingAssembly();
        }

        public string this[string key]
        {
            get { return m_assembly.GetCustomAttributes<AssemblyMetadataAttribute>().FirstOrDefault(a => a.Key == key)?.Value; }
        }
    }

    public static class DDUtil
    {
        public static object NullCheck(IDataDictionary dic, string key)
        {
            return dic[key] ?? throw new InvalidOperationException(key + " is not in the DataDictionary");
        }

        public static bool ExtractBoolVal(IDataDictionary dic, string key)
        {
            return ((IBooleanParameter)NullCheck(dic, key)).Value;
        }
    }

    /// <summary>
    /// Settings of the instrument: its product family and whether disk access is allowed.
    /// </summary>
    public static class LicenseUtil
    {
        public static ProductFamily InstrumentProductFamily { get; set; }
        public static bool IsDiskAccessAllowed { get; set; } = true;
    }

    public static class ProductNames
    {
        /// <summary>
        /// The manufacturing family has the Manufacturing and Production attributes; general purpose has none.
        /// </summary>
        public static bool ProductFamilyHasAttribute(ProductFamily family, XFamilyMarket attribute)
        {
            return family == ProductFamily.Manufacturing;
        }
    }

    public static class IoUtils
    {
        public static bool AttenIsAvailable { get { return true; } }
        public static bool InternalPreampAvailable { get { return true; } }
        public static bool PreselScpiAvailable { get { return false; } }
        public static bool RFInputPowerRangingAvailable { get { return false; } }
    }

    /// <summary>
    /// Frequency limits from the platform database's RF range (RFMinFreq, RFMaxFreq).
    /// </summary>
    public static class FreqAdjUtilities
    {
        public static void OffsetMaxValueFromDbMax(IFrequencyParameter parameter, Hashtable platformDB, double offset)
        {
            parameter.MaxValue = (double)platformDB["RFMaxFreq"] + offset;
        }

        public static void OffsetMinValueFromDbMin(IFrequencyParameter parameter, Hashtable platformDB, double offset)
        {
            parameter.MinValue = (double)platformDB["RFMinFreq"] - offset;
        }

        public static double SnapToValidRFCenterFreq(double frequency, Hashtable platformDB)
        {
            return Math.Min(Math.Max(frequency, (double)platformDB["RFMinFreq"]), (double)platformDB["RFMaxFreq"]);
        }

        public static void InitializeDefaultAndValue(IFrequencyParameter parameter, double value, SignalInput input)
        {
            parameter.DefaultValue = value;
            parameter.Value = value;
        }
    }

    public static class SaveRecallHelper
    {
        public static string GetPersonalFolder(Environment.SpecialFolderOption option)
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, option);
        }

        public static string GetDataDefaultDirectory(string scpiName)
        {
            return Path.Combine(GetPersonalFolder(Environment.SpecialFolderOption.None), scpiName, "data");
        }
    }

    public static class GlobalStateUtility
    {
        public static void InitGlobalCenterFrequencySupportedState(IDataDictionary dic) { }

        public static void InitGlobalBandLimitExtensionSupportedState(IDataDictionary dic) { }
    }

    /// <summary>
    /// SCPI headers, spelled out from their names.
    /// </summary>
    public static class ScpiStrings
    {
        public const string TrigSeqExtLev = ":TRIGger[:SEQuence]:EXTernal:LEVel";
        public const string TrigSeqExtSlop = ":TRIGger[:SEQuence]:EXTernal:SLOPe";
        public const string TrigSeqExtDel = ":TRIGger[:SEQuence]:EXTernal:DELay";
        public const string TrigSeqExtDelStat = ":TRIGger[:SEQuence]:EXTernal:DELay:STATe";
        public const string TrigSeqExtDelComp = ":TRIGger[:SEQuence]:EXTernal:DELay:COMPensation";
        public const string SensPowRfAtt = "[:SENSe]:POWer[:RF]:ATTenuation";
        public const string SensPowRfAttAuto = "[:SENSe]:POWer[:RF]:ATTenuation:AUTO";
        public const string SensPowRfAttStep = "[:SENSe]:POWer[:RF]:ATTenuation:STEP";
        public const string SensPowRfEatt = "[:SENSe]:POWer[:RF]:EATTenuation";
        public const string SensPowRfEattStat = "[:SENSe]:POWer[:RF]:EATTenuation:STATe";
        public const string SensPowRfRangOptAtt = "[:SENSe]:POWer[:RF]:RANGe:OPTimize:ATTenuation";
        public const string SensPowRfRangAuto = "[:SENSe]:POWer[:RF]:RANGe:AUTO";
        public const string SensPowRfMixRangUpp = "[:SENSe]:POWer[:RF]:MIXer:RANGe:UPPer";
        public const string SensPowRfGainStat = "[:SENSe]:POWer[:RF]:GAIN:STATe";
        public const string SensPowRfGainBand = "[:SENSe]:POWer[:RF]:GAIN:BAND";
        public const string SensPowRfPadj = "[:SENSe]:POWer[:RF]:PADJust";
        public const string SensPowRfPcen = "[:SENSe]:POWer[:RF]:PCENter";
        public const string SensPowRfRange = "[:SENSe]:POWer[:RF]:RANGe";
        public const string SensPowRfRangeMixOffset = "[:SENSe]:POWer[:RF]:RANGe:MIXer:OFFSet";
        public const string ServPowFeGain = ":SERVice:POWer:FE:GAIN";
        public const string ServPowFeGainMode = ":SERVice:POWer:FE:GAIN:MODE";
    }
}
