// Stand-in for the analyzer framework: the base of a mode (ApplicationBase) and the helpers a mode calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.Application
{
    /// <summary>
    /// The base of a mode: its DataDictionary with the framework's common parameters, its measurements
    /// and its SCPI.
    /// </summary>
    public abstract class ApplicationBase : IApplication, IDataContainer, IDisposable
    {
        protected ScpiExtender _scpiExtender = new ScpiExtender();
        protected Dictionary<string, SharingInfo> _sharingTable = new Dictionary<string, SharingInfo>();
        protected ScpiTree _scpiTree;
        private readonly List<IMeasurement> m_measurements = new List<IMeasurement>();
        private IMeasurement m_currentMeasurement;

        protected ApplicationBase()
        {
            DataDictionary = new Keysight.SA.Data.DataDictionary();
            ContinuousMode = AddCommon(new BooleanParameter { Key = "ContinuousMode", DefaultValue = true });
            AddCommon(new EnumParameter<RadioDevice>(true, null) { Key = "Radio Device" });
            AddCommon(new EnumParameter<ExtGain>(true, null) { Key = "ExtGainEnum" });
            foreach (string key in new[] { "ExtGainPreampDb", "ExtGainMsDb", "ExtGainBtsDb", "ExtGainMsLossDb", "ExtGainBtsLossDb" })
            {
                AddCommon(new RelativeAmplitudeParameter { Key = key });
            }
            AddCommon(new BooleanParameter { Key = "Electrical Atten State" });
            AddCommon(new EnumParameter<OnOffAuto>(true, null) { Key = "Pre-Adjust Atten" });
            AddCommon(new AmplitudeParameter { Key = "Max Mixer Level", DefaultValue = -10d });
            AddCommon(new FrequencyParameter { Key = "Center Frequency", DefaultValue = 1e9 });
            AddCommon(new BooleanParameter { Key = "Center Frequency Step State" });
            AddCommon(new FrequencyParameter { Key = "Center Frequency Step", DefaultValue = 1e6 });
            AddCommon(new RelativeAmplitudeParameter { Key = "Mechanical Atten Step Size", DefaultValue = 2d });
            AddCommon(new RelativeAmplitudeParameter { Key = "Mechanical Atten", DefaultValue = 10d });
            AddCommon(new BooleanParameter { Key = "Internal Preamp" });
            AddCommon(new EnumParameter<PreampBand>(true, null) { Key = "Internal Preamp Band" });
            AddCommon(new BooleanParameter { Key = "GateState" });
        }

        private T AddCommon<T>(T parameter) where T : IParameter
        {
            parameter.Preset();
            DataDictionary.Add(parameter.Key, parameter);
            return parameter;
        }

        #region Properties
        public IDataDictionary DataDictionary { get; }
        public IBooleanParameter ContinuousMode { get; }
        public ScpiExtender ScpiExtender { get { return _scpiExtender; } }
        public EventsManager EventsManager { get; } = new EventsManager();
        public DependencyResolver DependencyResolver { get; } = new DependencyResolver();
        public string ApplicationName { get; set; }
        public string Name { get { return ApplicationName; } }
        public int HelpContext { get; set; }
        public string ScpiName { get; private set; }
        public IList<IMeasurement> Measurements { get { return m_measurements; } }
        #endregion

        public event EventHandler MeasurementSwappedEvent;

        /// <summary>
        /// Adds the mode's own parameter fields to the DataDictionary under their Key.
        /// </summary>
        public virtual void Initialize(IApplicationInfo appInfo, string measName)
        {
            ScpiName = appInfo.ScpiName;
            DataCollector.Collect(this, this, false, _scpiExtender);
        }

        public void Start()
        {
            DoStart();
        }

        protected virtual void DoStart()
        {
        }

        /// <summary>
        /// Called by the host to build the mode's SCPI into its tree.
        /// </summary>
        public void InstallScpi(ScpiTree tree)
        {
            AddScpi(tree);
        }

        protected virtual void AddScpi(ScpiTree theTree)
        {
            _scpiExtender.AddScpi(theTree);
            foreach (IMeasurement measurement in m_measurements)
            {
                theTree.Add(":CONFigure:" + measurement.Name, argument => CurrentMeasurement = measurement, null);
            }
            theTree.Add("*RST", argument => ((Keysight.SA.Data.DataDictionary)DataDictionary).Preset(), null);
        }

        protected void AddInitPauResCommands(ScpiTree theTree)
        {
        }

        #region Measurements
        protected void AddMeasurement(IMeasurement measurement)
        {
            m_measurements.Add(measurement);
        }

        public IMeasurement GetMeasurement(string name)
        {
            return m_measurements.FirstOrDefault(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        protected void SetDefaultOrSelectedMeasurement(IMeasurement defaultMeasurement, string measName)
        {
            CurrentMeasurement = GetMeasurement(measName ?? "") ?? defaultMeasurement;
        }

        /// <summary>
        /// Selecting a disabled measurement is refused with an error; any other raises MeasurementSwappedEvent.
        /// </summary>
        public virtual IMeasurement CurrentMeasurement
        {
            get { return m_currentMeasurement; }
            set
            {
                if (!value.Enabled)
                {
                    InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg(ScpiStatusNumber.SettingsConflict, value.Name + " is not available");
                    return;
                }
                m_currentMeasurement = value;
                MeasurementSwappedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void DisableMeasurements(ArrayList measurements)
        {
            foreach (IMeasurement measurement in measurements)
            {
                measurement.Enabled = false;
            }
        }

        protected void EnableMeasurements(ArrayList measurements)
        {
            foreach (IMeasurement measurement in measurements)
            {
                measurement.Enabled = true;
            }
        }
        #endregion

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// Adds the parameters that an object holds in its fields to a DataDictionary under their Key.
    /// </summary>
    public static class DataCollector
    {
        public static void Collect(object source, IDataContainer container, bool overwrite, ScpiExtender scpiExtender)
        {
            for (Type type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    IParameter parameter = field.GetValue(source) as IParameter;
                    if (parameter != null && parameter.Key != null && (overwrite || container.DataDictionary[parameter.Key] == null))
                    {
                        container.DataDictionary[parameter.Key] = parameter;
                    }
                }
            }
        }
    }

    #region State sharing
    public class SharingInfo
    {
        public SharingInfo(string scpiCommand, List<string> commandAliases, bool hasQuery, bool hasCommand, List<string> queryAliases)
            : this(scpiCommand, hasQuery, hasCommand)
        {
        }

        public SharingInfo(string scpiCommand, bool hasQuery, bool hasCommand)
        {
            ScpiCommand = scpiCommand;
            HasQuery = hasQuery;
            HasCommand = hasCommand;
        }

        public string ScpiCommand { get; }
        public bool HasQuery { get; }
        public bool HasCommand { get; }
    }

    public static class StateSharing
    {
        /// <summary>
        /// Gives each shared parameter that exists the SCPI of its SharingInfo.
        /// </summary>
        public static void Configure(ApplicationBase application, Dictionary<string, SharingInfo> sharingTable)
        {
            foreach (KeyValuePair<string, SharingInfo> shared in sharingTable)
            {
                IParameter parameter = application.DataDictionary[shared.Key] as IParameter;
                if (parameter == null || string.IsNullOrEmpty(shared.Value.ScpiCommand))
                {
                    continue;
                }
                if (shared.Value.HasCommand)
                {
                    application.ScpiExtender.SetScpiCommand(parameter, shared.Value.ScpiCommand);
                }
                if (shared.Value.HasQuery)
                {
                    application.ScpiExtender.SetScpiQuery(parameter, shared.Value.ScpiCommand);
                }
            }
        }
    }

    public static class BackplaneTriggerParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable) { }
    }

    public static class InternalTriggerParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable) { }
    }

    public static class SteppedBucketsParamSharing
    {
        public static void AddSharingInfo(Dictionary<string, SharingInfo> sharingTable) { }
    }

    public static class GateParamFactory
    {
        public static void AddStateSharing(Dictionary<string, SharingInfo> sharingTable, bool shareState) { }
    }
    #endregion

    #region Factories and dependencies
    public interface IStateFactory { }

    public class StateFactoryManager : IDisposable
    {
        public StateFactoryManager(IDataDictionary dataDictionary, ScpiExtender scpiExtender) { }

        public List<IStateFactory> Factories { get; } = new List<IStateFactory>();

        public void Add(IStateFactory factory, bool enabled)
        {
            Factories.Add(factory);
        }

        public void Dispose() { }
    }

    public class ModeTriggerParamFactory : IStateFactory
    {
        public ModeTriggerParamFactory(IDataDictionary dataDictionary, ScpiExtender scpiExtender) { }
    }

    public class EventsManager { }

    public static class NoiseReducStateFactory
    {
        public static IOnOffParameter CreateNfeState(bool state)
        {
            return new BooleanParameter { Key = "Noise Floor Extension", DefaultValue = state, Value = state };
        }

        public static void AddNfeScpi(ScpiExtender scpiExtender, IOnOffParameter nfeState, object options) { }
    }

    public class NoiseReducParamEvents
    {
        public NoiseReducParamEvents(IOnOffParameter nfeState, EventsManager eventsManager) { }
    }

    public static class AttenParamFactory
    {
        public static IRelativeAmplitudeParameter CreatePeakToAverageRatio(ScpiExtender scpiExtender, double defaultValue, bool addScpi)
        {
            return new RelativeAmplitudeParameter { Key = "Peak To Average Ratio", DefaultValue = defaultValue, Value = defaultValue };
        }
    }

    public class DependencyResolver
    {
        public List<object> DependencyInfos { get; } = new List<object>();

        public void Add(object dependencyInfo)
        {
            DependencyInfos.Add(dependencyInfo);
        }

        public void Init() { }
    }

    public class RadioDeviceDepInfo
    {
        public RadioDeviceDepInfo(IDataDictionary dataDictionary) { }
    }

    public class ExtGainEnumDepInfo
    {
        public ExtGainEnumDepInfo(IDataDictionary dataDictionary, Type[] dependsOn) { }
    }

    public class BwcTriggerCommands
    {
        public BwcTriggerCommands(IApplication application) { }

        public void AddScpi(ScpiTree theTree) { }
    }

    public class CellCommCenterFrequencyStepProvider : IStepProvider
    {
        public CellCommCenterFrequencyStepProvider(IDataDictionary dataDictionary) { }
    }

    public class CellCommCenterFrequencyRpgProvider : IStepProvider
    {
        public CellCommCenterFrequencyRpgProvider(IDataDictionary dataDictionary, double step) { }
    }

    public class MechAttenStepProvider : IStepProvider
    {
        public MechAttenStepProvider(IRelativeAmplitudeParameter stepSize) { }
    }

    public class MechAttenRpgProvider : IStepProvider
    {
        public MechAttenRpgProvider(IRelativeAmplitudeParameter stepSize) { }
    }

    /// <summary>
    /// Snaps an attenuation to a whole number of steps.
    /// </summary>
    public class MechAttenQuantizationProvider : IEntryQuantizer
    {
        private readonly IRelativeAmplitudeParameter m_stepSize;

        public MechAttenQuantizationProvider(IRelativeAmplitudeParameter stepSize)
        {
            m_stepSize = stepSize;
        }

        public double Quantize(double value)
        {
            return Math.Round(value / m_stepSize.Value) * m_stepSize.Value;
        }
    }
    #endregion

    public static class ApplicationResourceHelper
    {
        public static string GetEnglishMessage(string resource)
        {
            return resource;
        }

        public static string GetMessage(string resource)
        {
            return resource;
        }
    }
}

namespace Agilent.SA.Application.ResourceCatalog.files.Common
{
    /// <summary>
    /// The framework's common messages.
    /// </summary>
    public static class CommonResources
    {
        public const string PreampNotInstalled = "Preamp not installed";
        public const string NotAvailableInCurrentState = "Not available in current state";
    }
}
