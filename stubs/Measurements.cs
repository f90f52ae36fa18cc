// Stand-in for the analyzer framework: the measurements, their view containers and the OFDMA map serializers.
using System;
using System.IO;
using System.Linq;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Xsa.Measurement.Core;

namespace Xsa.Measurement.Core
{
    public class MeasConfig
    {
        public bool SupportBBIQ { get; set; }
        public bool SupportAuxWB { get; set; }
    }
}

namespace Agilent.SA.Serialize
{
    public enum DataContainerType
    {
        OfdmaMap,
        OfdmaMapOmf
    }

    public interface IDataSerializerContainer { }

    public abstract class DataSerializer
    {
        protected DataSerializer(IDataDictionary dic)
        {
            DataDictionary = dic;
        }

        protected IDataDictionary DataDictionary { get; }

        public virtual void Import(string fileName)
        {
            throw new NotSupportedException();
        }

        public virtual void Export(string fileName)
        {
            throw new NotSupportedException();
        }
    }

    public class DataSerializerDictionary : System.Collections.Generic.Dictionary<DataContainerType, DataSerializer>
    {
        public bool Contains(DataContainerType type)
        {
            return ContainsKey(type);
        }
    }
}

namespace Agilent.SA.Measurements
{
    public enum MeasMode
    {
        Standard,
        Barscan
    }

    /// <summary>
    /// A measurement by name; it records what it is given.
    /// </summary>
    public class MeasurementBase : IMeasurement
    {
        public MeasurementBase(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public bool Enabled { get; set; } = true;
        public DataSerializerDictionary DataSerializers { get; } = new DataSerializerDictionary();
        public string MacRelationName { get; private set; }
        public object[] HandlerSettings { get; private set; }

        public void ConstructRelationWithMac(string relationName)
        {
            MacRelationName = relationName;
        }

        public void SetupHandler(params object[] settings)
        {
            HandlerSettings = settings;
        }
    }

    /// <summary>
    /// The limits-fail result, "Calculate Climits Fail", and its query.
    /// </summary>
    public class CalcClimitsFail
    {
        private IBooleanParameter m_result;

        public CalcClimitsFail(IApplication application)
        {
        }

        public void InitializeDataObject()
        {
            m_result = new BooleanParameter { Key = "Calculate Climits Fail" };
        }

        public void AddScpi(ScpiTree theTree)
        {
            theTree.Add(":CALCulate:CLIMits:FAIL", null, () => m_result.ScpiValue);
        }
    }

    public class CalcDataCompPeak
    {
        public CalcDataCompPeak(int points, bool enabled, IApplication application) { }

        public void AddScpi(ScpiTree theTree) { }
    }
}

namespace Agilent.SA.Measurements.Acpr
{
    public class AcprMeasurement : MeasurementBase
    {
        public AcprMeasurement(IApplication app, MeasConfig config, MeasMode mode, int offsetCount) : base("ACP") { }
    }

    public class AcprViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.Ccdf
{
    public class CcdfMeasurement : MeasurementBase
    {
        public CcdfMeasurement(IApplication app, MeasConfig config, MeasMode mode) : base("PST") { }
    }

    public class CcdfViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.ChannelPower
{
    public class ChpMeasurement : MeasurementBase
    {
        public ChpMeasurement(IApplication app, MeasConfig config, MeasMode mode) : base("CHP") { }
    }

    public class ChpViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.OccupiedBW
{
    public class ObwMeasurement : MeasurementBase
    {
        public ObwMeasurement(IApplication app, MeasConfig config, MeasMode mode) : base("OBW") { }
    }

    public class ObwViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.MonitorSpectrum
{
    public class WimaxMonitorSpectrum : MeasurementBase
    {
        public WimaxMonitorSpectrum(IApplication app, MeasConfig config) : base("MON") { }
    }

    public class WimaxMonitorSpecViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.PvT
{
    public class PvTMeasurement : MeasurementBase
    {
        public PvTMeasurement(IApplication app, MeasConfig config, MeasMode mode) : base("PVT") { }
    }

    public class PvTViewContainer : MeasurementViewContainer
    {
        public PvTViewContainer(IMeasurement measurement, ApplicationView view, MeasMode mode) { }
    }
}

namespace Agilent.SA.Measurements.Sem
{
    public class SemMeasurement : MeasurementBase
    {
        public SemMeasurement(IApplication app, MeasConfig config, MeasMode mode, int offsetCount) : base("SEM") { }
    }

    public class SemMeasurementViewContainer : MeasurementViewContainer
    {
        public SemMeasurementViewContainer(IMeasurement measurement, ApplicationView view, MeasMode mode) { }
    }
}

namespace Agilent.SA.Measurements.SpuriousEmission
{
    public class SpuriousEmissionMeasurement : MeasurementBase
    {
        public SpuriousEmissionMeasurement(IApplication app, MeasConfig config, MeasMode mode) : base("SPUR") { }
    }

    public class SpuriousEmissionViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.Waveform
{
    public class WaveformMeasConfig : MeasConfig { }

    public class WaveformMeas : MeasurementBase
    {
        public WaveformMeas(IApplication app, WaveformMeasConfig config) : base("WAV") { }
    }

    public class WimaxOfdmaWaveformViewContainer : MeasurementViewContainer { }
}

namespace Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement
{
    public interface IOfdmaMapContainer
    {
        DataSerializerDictionary OfdmaMapSerializerTable { get; }
    }

    public class WimaxOfdmaModAnalysisMeasurement : MeasurementBase
    {
        public WimaxOfdmaModAnalysisMeasurement(string name, IApplication app, MeasConfig config) : base(name) { }
    }

    public class WimaxOfdmaModAnalysisViewContainer : MeasurementViewContainer { }

    public class ExportPanel : SoftPanel
    {
        public ExportPanel(IDataDictionary dic, IApplication app) : base(dic) { Title = "Export Data"; }
    }

    public class ImportPanel : SoftPanel
    {
        public ImportPanel(IDataDictionary dic, IApplication app) : base(dic) { Title = "Import Data"; }
    }

    /// <summary>
    /// Reads a map file's lines into DemodOfdmaMap_Serialized.
    /// </summary>
    public class OfdmaMapSerializer : DataSerializer
    {
        public OfdmaMapSerializer(IDataDictionary dic) : base(dic) { }

        public override void Import(string fileName)
        {
            DataDictionary.SafeGet<IListParameter>("DemodOfdmaMap_Serialized").Value = new ListValue(File.ReadAllLines(fileName));
        }
    }

    /// <summary>
    /// Writes the lines of DemodOfdmaMap_Serialized to a map file.
    /// </summary>
    public class WiMaxOfdmaOmfSerializer : DataSerializer
    {
        public WiMaxOfdmaOmfSerializer(IDataDictionary dic) : base(dic) { }

        public override void Export(string fileName)
        {
            ListValue map = DataDictionary.SafeGet<IListParameter>("DemodOfdmaMap_Serialized").Value;
            File.WriteAllLines(fileName, (map == null ? new object[0] : map.Items).Select(i => Convert.ToString(i)));
        }
    }

    public class MapParametersStateFactory : IStateFactory
    {
        public MapParametersStateFactory(string mapType, Keysight.SA.Data.DataDictionary dic) { }
    }
}
