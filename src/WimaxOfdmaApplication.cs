/*
 * Sets up the 802.16 OFDMA analysis mode. The constructor builds the mode's own parameters.
 * Initialize then picks a measurement set by product family, links each measurement to one MAC
 * relation name, shares OFDMA map serializers among them, configures parameter sharing and hooks
 * events. The bandwidth-profile handlers, the CurrentMeasurement setter and MeasurementSwitched
 * keep the predefined bandwidth profiles consistent with the InformationBW license, the
 * DIFB40MAvailable platform flag and whether the active measurement is an I/Q one: they disable
 * the I/Q measurements or reject the value. Shared state lives in m_data, m_platformDBItems and
 * m_IqMeasurements, so the constructor must run before Initialize, and Initialize before DoStart.
 */
using System;
using System.Collections;
using System.IO;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog.files.Common;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.Acpr;
using Agilent.SA.Measurements.Ccdf;
using Agilent.SA.Measurements.ChannelPower;
using Agilent.SA.Measurements.MonitorSpectrum;
using Agilent.SA.Measurements.OccupiedBW;
using Agilent.SA.Measurements.PvT;
using Agilent.SA.Measurements.Sem;
using Agilent.SA.Measurements.SpuriousEmission;
using Agilent.SA.Measurements.Waveform;
using Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Keysight.SA.InstConfInterfaces;
using Xsa.Measurement.Core;

namespace Agilent.SA.WimaxOfdma
{
    public partial class WimaxOfdmaApplication : ApplicationBase, IOfdmaMapContainer, IApplication, IDataContainer, IDataSerializerContainer
    {
        /// <summary>
        /// Private copy of the platform database made by GetPlatformInformation, with CFDefault
        /// forced to 1e9 and the OFDMA license info added when it is active. Later code reads it
        /// for center frequency limits, preamp availability and the DIFB40MAvailable flag.
        /// </summary>
        private Hashtable m_platformDBItems;
        /// <summary>
        /// Assigned from DataDictionary partway through Initialize. InitializeDataObjectByMode,
        /// SetExtGainParameterEnabled and DataDictionary_Presetted read it, so none of them may run
        /// before that assignment.
        /// </summary>
        private IDataDictionary m_data;
        /// <summary>
        /// In the manufacturing product family only the ACPR, SEM, channel power and modulation
        /// analysis fields are assigned; the other measurement fields stay null. Any code that
        /// touches them must make the same family check that Initialize and AddMapSerializers make.
        /// </summary>
        private AcprMeasurement m_acprMeasurement;
        private CcdfMeasurement m_ccdfMeasurement;
        private SemMeasurement m_semMeasurement;
        private ChpMeasurement m_chpMeasurement;
        private WaveformMeas m_waveformMeasurement;
        private ObwMeasurement m_obwMeasurement;
        private WimaxMonitorSpectrum m_monitorSpecMeasurement;
        private SpuriousEmissionMeasurement m_spuriousEmissionMeasurement;
        private WimaxOfdmaModAnalysisMeasurement m_modAnalysisMeasurement;
        private PvTMeasurement m_pvtMeasurement;
        /// <summary>
        /// Created in InitializeDataObjects with the arguments 50 and true; AddScpi later gives it
        /// its SCPI nodes.
        /// </summary>
        private CalcDataCompPeak m_calcDataCompPeak;
        /// <summary>
        /// Created and initialized in InitializeDataObjects, then handed to DataCollector.Collect
        /// in Initialize and to the SCPI tree in AddScpi.
        /// </summary>
        private CalcClimitsFail m_calcClimitsFail;
        private IEnumParameter m_optAttenMinClip;
        /// <summary>
        /// Immediate action stored in the dictionary as "Preselector Center"; it gets a SCPI
        /// command only when preselector SCPI is available.
        /// </summary>
        private ImmediateAction m_preselectorCenter;
        private IRelativeAmplitudeParameter m_peakToMeanRatio;
        /// <summary>
        /// Looked up by the key "Calculate Climits Fail" in Initialize after DataCollector has run.
        /// MeasurementSwitched writes true to it, so the lookup must come before the first direct
        /// call to MeasurementSwitched.
        /// </summary>
        private IBooleanParameter m_calcClimitsFailResult;
        /// <summary>
        /// Chooses which profile PreDefBwRestriction checks: Ieee2005 selects m_preDefBw2005, and
        /// any other value selects m_predefBwWiBro.
        /// </summary>
        private IEnumParameter m_radioStandard;
        private IEnumParameter m_preDefBw2005;
        private IEnumParameter m_predefBwWiBro;
        /// <summary>
        /// Takes only the values of the explicit sequence 128, 512, 1024, 2048, because that
        /// sequence is both its step provider and its entry quantizer.
        /// </summary>
        private IIntParameter m_fftSize;
        private IEnumParameter m_bwRatio;
        private IEnumParameter m_guardInterval;
        private IEnumParameter m_frameDurationFp;
        private ITimeParameter m_frameDuration;
        private IDoubleParameter m_downlinkRatio;
        private IFrequencyParameter m_nominalBw;
        /// <summary>
        /// Two-integer fraction forms of the bandwidth ratio and guard interval. Their defaults
        /// 28/25 and 1/8 match the enum defaults Ratio28by25 and OneEighth, so a change to one
        /// default should be made to the other as well.
        /// </summary>
        private IListParameter m_bwRatioList;
        private IListParameter m_guardIntervalList;
        private IEnumParameter m_extGainValueSelect;
        /// <summary>
        /// String list keyed "DemodOfdmaMap_Serialized", read and written through
        /// :CALCulate:ZMAP:DATA.
        /// </summary>
        private IListParameter m_OfdmaMapParameterSeries;
        private IOnOffParameter m_noiseFloorExtension;
        private NoiseReducParamEvents m_noiseReducParamEvents;
        private IAutoManParameter m_ExportedMapType;

        /// <summary>
        /// Returns the modulation analysis measurement's serializer dictionary, which
        /// AddMapSerializers fills and every other measurement shares. m_modAnalysisMeasurement is
        /// assigned only in Initialize, so reading this property earlier dereferences null.
        /// </summary>
        public DataSerializerDictionary OfdmaMapSerializerTable
        {
            get
            {
                return m_modAnalysisMeasurement.DataSerializers;
            }
        }

        /// <summary>
        /// The measurements that the profile handlers switch off and on as a group: waveform, CCDF,
        /// PvT and modulation analysis, or only modulation analysis in the manufacturing family. A
        /// measurement not in this list is treated as swept by those handlers.
        /// </summary>
        private ArrayList m_IqMeasurements = new ArrayList();

        /// <summary>
        /// InitializeDataObjects runs here, before Initialize. That way the mode's parameters and
        /// m_calcClimitsFail exist before Initialize hands them to DataCollector and the
        /// restriction handlers read them.
        /// </summary>
        public WimaxOfdmaApplication()
        {
            ApplicationName = "802.16 OFDMA";
            HelpContext = 3531;
            InitializeDataObjects();
        }

        /// <summary>
        /// The base class is initialized first, then the platform data is read. Measurements are
        /// built and linked, and only afterwards are the data dictionary, sharing, defaults, events
        /// and dependencies set up. Each later step reads objects an earlier one created.
        /// </summary>
        public override void Initialize(IApplicationInfo appInfo, string measName)
        {
            base.Initialize(appInfo, measName);
            AssemblySettings settings = new AssemblySettings();
            // The version read here only forms the MAC relation name. For example, a version of
            // "2.0" gives "WimaxOfdma.2.0" for every measurement.
            string applicationVersion = settings["ApplicationVersion"];
            // Must come before InitializeDataObjectByMode, which reads CFDefault from
            // m_platformDBItems to set the default center frequency.
            GetPlatformInformation();
            // Outside the manufacturing family all ten measurements are built, and monitor
            // spectrum is the default. Inside it only four are built, and channel power is the
            // default.
            if (!ProductNames.ProductFamilyHasAttribute(LicenseUtil.InstrumentProductFamily, XFamilyMarket.Manufacturing))
            {
                // The trailing 12 and 6 given to ACPR and SEM are passed through as they stand;
                // the other constructors take no such count.
                m_acprMeasurement = new AcprMeasurement(this, new MeasConfig(), MeasMode.Standard, 12);
                // Only CCDF and modulation analysis turn on SupportBBIQ; CCDF also turns on
                // SupportAuxWB.
                MeasConfig ccdfConfig = new MeasConfig { SupportBBIQ = true, SupportAuxWB = true };
                m_ccdfMeasurement = new CcdfMeasurement(this, ccdfConfig, MeasMode.Standard);
                m_semMeasurement = new SemMeasurement(this, new MeasConfig(), MeasMode.Standard, 6);
                WaveformMeasConfig waveformConfig = new WaveformMeasConfig();
                m_waveformMeasurement = new WaveformMeas(this, waveformConfig);
                m_chpMeasurement = new ChpMeasurement(this, new MeasConfig(), MeasMode.Standard);
                m_obwMeasurement = new ObwMeasurement(this, new MeasConfig(), MeasMode.Standard);
                m_monitorSpecMeasurement = new WimaxMonitorSpectrum(this, new MeasConfig());
                m_spuriousEmissionMeasurement = new SpuriousEmissionMeasurement(this, new MeasConfig(), MeasMode.Standard);
                MeasConfig modAnalysisConfig = new MeasConfig();
                modAnalysisConfig.SupportBBIQ = true;
                m_modAnalysisMeasurement = new WimaxOfdmaModAnalysisMeasurement("EVM", this, modAnalysisConfig);
                m_pvtMeasurement = new PvTMeasurement(this, new MeasConfig(), MeasMode.Standard);

                string macRelationName = "WimaxOfdma." + applicationVersion;
                m_acprMeasurement.ConstructRelationWithMac(macRelationName);
                // Every measurement that calls SetupHandler passes the same arguments. CCDF,
                // waveform and monitor spectrum are only linked to the MAC relation and get no
                // SetupHandler call.
                m_acprMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_ccdfMeasurement.ConstructRelationWithMac(macRelationName);
                m_semMeasurement.ConstructRelationWithMac(macRelationName);
                m_semMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_waveformMeasurement.ConstructRelationWithMac(macRelationName);
                m_chpMeasurement.ConstructRelationWithMac(macRelationName);
                m_chpMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_obwMeasurement.ConstructRelationWithMac(macRelationName);
                m_obwMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_monitorSpecMeasurement.ConstructRelationWithMac(macRelationName);
                m_spuriousEmissionMeasurement.ConstructRelationWithMac(macRelationName);
                m_spuriousEmissionMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_modAnalysisMeasurement.ConstructRelationWithMac(macRelationName);
                m_modAnalysisMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_pvtMeasurement.ConstructRelationWithMac(macRelationName);
                m_pvtMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);

                // Runs after every measurement object exists, because it adds the shared
                // serializers to each measurement's dictionary.
                AddMapSerializers();

                AddMeasurement(m_chpMeasurement);
                AddMeasurement(m_acprMeasurement);
                AddMeasurement(m_semMeasurement);
                AddMeasurement(m_spuriousEmissionMeasurement);
                AddMeasurement(m_obwMeasurement);
                AddMeasurement(m_pvtMeasurement);
                AddMeasurement(m_modAnalysisMeasurement);
                AddMeasurement(m_ccdfMeasurement);
                AddMeasurement(m_monitorSpecMeasurement);
                AddMeasurement(m_waveformMeasurement);

                // These four are the I/Q measurements; the profile handlers enable or disable them
                // together when a wide bandwidth profile is not allowed.
                m_IqMeasurements.Add(m_waveformMeasurement);
                m_IqMeasurements.Add(m_ccdfMeasurement);
                m_IqMeasurements.Add(m_pvtMeasurement);
                m_IqMeasurements.Add(m_modAnalysisMeasurement);

                // Monitor spectrum becomes current unless measName names another registered
                // measurement, so all AddMeasurement calls must come first.
                SetDefaultOrSelectedMeasurement(m_monitorSpecMeasurement, measName);
            }
            else
            {
                // Same construction and linking as above, restricted to ACPR, SEM, channel power
                // and modulation analysis.
                m_acprMeasurement = new AcprMeasurement(this, new MeasConfig(), MeasMode.Standard, 12);
                m_semMeasurement = new SemMeasurement(this, new MeasConfig(), MeasMode.Standard, 6);
                m_chpMeasurement = new ChpMeasurement(this, new MeasConfig(), MeasMode.Standard);
                MeasConfig modAnalysisConfig = new MeasConfig();
                modAnalysisConfig.SupportBBIQ = true;
                m_modAnalysisMeasurement = new WimaxOfdmaModAnalysisMeasurement("EVM", this, modAnalysisConfig);

                string macRelationName = "WimaxOfdma." + applicationVersion;
                m_acprMeasurement.ConstructRelationWithMac(macRelationName);
                m_acprMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_semMeasurement.ConstructRelationWithMac(macRelationName);
                m_semMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_chpMeasurement.ConstructRelationWithMac(macRelationName);
                m_chpMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);
                m_modAnalysisMeasurement.ConstructRelationWithMac(macRelationName);
                m_modAnalysisMeasurement.SetupHandler(false, true, 0d, false, OnOffAuto.Off);

                AddMapSerializers();

                AddMeasurement(m_chpMeasurement);
                AddMeasurement(m_acprMeasurement);
                AddMeasurement(m_semMeasurement);
                AddMeasurement(m_modAnalysisMeasurement);

                // Modulation analysis is the only I/Q measurement in this family, so the profile
                // handlers enable and disable only it.
                m_IqMeasurements.Add(m_modAnalysisMeasurement);

                SetDefaultOrSelectedMeasurement(m_chpMeasurement, measName);
            }

            // From here on m_data is usable; every later step in this method and in DoStart reads
            // through it.
            m_data = DataDictionary;
            // Collects the limit-fail calculation's data objects into this mode, which is why
            // "Calculate Climits Fail" can be looked up a few steps later.
            DataCollector.Collect(m_calcClimitsFail, this, false, ScpiExtender);
            // Sharing has to be set up before InitializeDataObjectByMode adjusts the shared
            // attenuation and frequency parameters.
            ConfParameterSharing();
            InitializeDataObjectByMode();
            InitializeEvents();
            m_calcClimitsFailResult = m_data["Calculate Climits Fail"] as IBooleanParameter;
            AddDependencyInfos();
            DependencyResolver.Init();
            // The subscription only fires on later swaps. The direct call applies the
            // bandwidth-profile restrictions to the starting measurement and sets the limit-fail
            // result to true.
            MeasurementSwappedEvent += MeasurementSwitched;
            MeasurementSwitched(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ensures the modulation analysis measurement holds one OfdmaMap serializer and one
        /// OfdmaMapOmf serializer, both built on this mode's DataDictionary. The same two instances
        /// are then put into every other measurement's dictionary, so all measurements import and
        /// export the map through shared objects.
        /// </summary>
        private void AddMapSerializers()
        {
            DataSerializerDictionary modAnalysisSerializers = m_modAnalysisMeasurement.DataSerializers;

            OfdmaMapSerializer mapSerializer;
            // An existing entry of the right type is reused. An entry of another type is replaced,
            // and a missing entry is added, so afterwards mapSerializer is never null.
            if (modAnalysisSerializers.Contains(DataContainerType.OfdmaMap))
            {
                mapSerializer = modAnalysisSerializers[DataContainerType.OfdmaMap] as OfdmaMapSerializer;
                if (mapSerializer == null)
                {
                    mapSerializer = new OfdmaMapSerializer(DataDictionary);
                    modAnalysisSerializers[DataContainerType.OfdmaMap] = mapSerializer;
                }
            }
            else
            {
                mapSerializer = new OfdmaMapSerializer(DataDictionary);
                modAnalysisSerializers.Add(DataContainerType.OfdmaMap, mapSerializer);
            }

            // Same reuse, replace or add rule as the map serializer, applied to the OMF export
            // serializer.
            WiMaxOfdmaOmfSerializer omfSerializer;
            if (modAnalysisSerializers.Contains(DataContainerType.OfdmaMapOmf))
            {
                omfSerializer = modAnalysisSerializers[DataContainerType.OfdmaMapOmf] as WiMaxOfdmaOmfSerializer;
                if (omfSerializer == null)
                {
                    omfSerializer = new WiMaxOfdmaOmfSerializer(DataDictionary);
                    modAnalysisSerializers[DataContainerType.OfdmaMapOmf] = omfSerializer;
                }
            }
            else
            {
                omfSerializer = new WiMaxOfdmaOmfSerializer(DataDictionary);
                modAnalysisSerializers.Add(DataContainerType.OfdmaMapOmf, omfSerializer);
            }

            // This family check must match the one in Initialize. Otherwise the array would hold
            // measurement fields that were never assigned, and the loops below would dereference
            // null.
            MeasurementBase[] sharingMeasurements;
            if (!ProductNames.ProductFamilyHasAttribute(LicenseUtil.InstrumentProductFamily, XFamilyMarket.Manufacturing))
            {
                sharingMeasurements = new MeasurementBase[]
                {
                    m_acprMeasurement, m_ccdfMeasurement, m_semMeasurement, m_waveformMeasurement, m_chpMeasurement,
                    m_obwMeasurement, m_monitorSpecMeasurement, m_spuriousEmissionMeasurement, m_pvtMeasurement
                };
            }
            else
            {
                sharingMeasurements = new MeasurementBase[] { m_acprMeasurement, m_semMeasurement, m_chpMeasurement };
            }

            // Modulation analysis is left out of both arrays because its dictionary already holds
            // these instances from the steps above.
            foreach (MeasurementBase measurement in sharingMeasurements)
            {
                measurement.DataSerializers.Add(DataContainerType.OfdmaMap, mapSerializer);
            }
            foreach (MeasurementBase measurement in sharingMeasurements)
            {
                measurement.DataSerializers.Add(DataContainerType.OfdmaMapOmf, omfSerializer);
            }
        }

        /// <summary>
        /// Applies mode-specific defaults to shared parameters from the dictionary. These include
        /// the electrical attenuator state, the mixer level range, center frequency limits,
        /// stepping and default, and the mechanical attenuator step handling. It needs m_data and
        /// m_platformDBItems to be filled already.
        /// </summary>
        private void InitializeDataObjectByMode()
        {
            // SafeGet fetches each entry by key; all the keys used here are expected to exist once
            // sharing is configured.
            IBooleanParameter electricalAttenState = m_data.SafeGet<IBooleanParameter>("Electrical Atten State");
            electricalAttenState.AllowReentrantCalls = true;
            electricalAttenState.DefaultValue = true;
            // DefaultValue and Value are both set, so the electrical attenuator is on now and also
            // after a preset.
            electricalAttenState.Value = true;

            m_data.SafeGet<IEnumParameter>("Pre-Adjust Atten").AllowReentrantCalls = true;

            IAmplitudeParameter maxMixerLevel = m_data.SafeGet<IAmplitudeParameter>("Max Mixer Level");
            // Range is -200 to 60 in the parameter's own amplitude unit.
            maxMixerLevel.MaxValue = 60d;
            maxMixerLevel.MinValue = -200d;

            // Stepping comes from the cell-comm step provider, and the knob (RPG) moves in 1000
            // steps. The limits are the platform database limits pulled in by 5 at each end.
            IFrequencyParameter centerFrequency = m_data.SafeGet<IFrequencyParameter>("Center Frequency");
            centerFrequency.StepProvider = new CellCommCenterFrequencyStepProvider(m_data);
            centerFrequency.RpgProvider = new CellCommCenterFrequencyRpgProvider(m_data, 1000d);
            FreqAdjUtilities.OffsetMaxValueFromDbMax(centerFrequency, m_platformDBItems, 5d);
            FreqAdjUtilities.OffsetMinValueFromDbMin(centerFrequency, m_platformDBItems, 5d);
            // The forced CFDefault of 1e9 from GetPlatformInformation is snapped to a valid RF
            // center frequency before it becomes both default and value.
            double defaultCenterFrequency = FreqAdjUtilities.SnapToValidRFCenterFreq((double)m_platformDBItems["CFDefault"], m_platformDBItems);
            FreqAdjUtilities.InitializeDefaultAndValue(centerFrequency, defaultCenterFrequency, SignalInput.RF);
            centerFrequency.SaveRecallType = 22;
            centerFrequency.DisplayName = "Center Freq";
            // Fixed(0) accuracy means the frequency is held to zero decimals.
            centerFrequency.Accuracy = AccuracyFactory.Fixed(0);

            IBooleanParameter centerFrequencyStepState = m_data.SafeGet<IBooleanParameter>("Center Frequency Step State");
            // Step auto state starts off, both now and after a preset.
            centerFrequencyStepState.DefaultValue = false;
            centerFrequencyStepState.Value = false;

            IFrequencyParameter centerFrequencyStep = m_data.SafeGet<IFrequencyParameter>("Center Frequency Step");
            // Step keys change the step by 10000, and the knob changes it by 1000.
            centerFrequencyStep.StepProvider = new ConstantStepProvider(10000d);
            centerFrequencyStep.RpgProvider = new ConstantStepProvider(1000d);

            // NullCheck fetches by key; both entries are cast to relative amplitude parameters, so
            // a different type there would throw InvalidCastException.
            IRelativeAmplitudeParameter mechAttenStepSize = (IRelativeAmplitudeParameter)DDUtil.NullCheck(m_data, "Mechanical Atten Step Size");
            IRelativeAmplitudeParameter mechAtten = (IRelativeAmplitudeParameter)DDUtil.NullCheck(m_data, "Mechanical Atten");
            // Step, knob and entry quantizing of the mechanical attenuator all follow the current
            // value of the step size parameter, so changing the step size changes all three.
            mechAtten.StepProvider = new MechAttenStepProvider(mechAttenStepSize);
            mechAtten.RpgProvider = new MechAttenRpgProvider(mechAttenStepSize);
            mechAtten.EntryQuantizer = new MechAttenQuantizationProvider(mechAttenStepSize);
        }

        /// <summary>
        /// Runs on every measurement swap and once from Initialize. It sets the limit-fail result
        /// to true and rechecks the bandwidth profiles. The 2005 check always runs first, and then
        /// PreDefBwRestriction runs again for the selected standard. With WiBro selected, the WiBro
        /// check therefore has the last say on enabling the I/Q measurements.
        /// </summary>
        private void MeasurementSwitched(object sender, EventArgs e)
        {
            m_calcClimitsFailResult.Value = true;
            PreDefBw2005Restriction(m_preDefBw2005, EventArgs.Empty);
            PreDefBwRestriction(m_radioStandard, EventArgs.Empty);
        }

        /// <summary>
        /// Called from the constructor to create and register this mode's own parameters: the radio
        /// standard and profiles, FFT size, bandwidth ratio, guard interval, frame duration,
        /// downlink ratio and nominal bandwidth. It also creates their SCPI bindings, the map state
        /// factories, external gain selection and noise floor extension. The profile parameters
        /// hook their change events here.
        /// </summary>
        private void InitializeDataObjects()
        {
            // 22 is the SaveRecallType that most parameters below also use.
            ContinuousMode.SaveRecallType = 22;
            m_peakToMeanRatio = AttenParamFactory.CreatePeakToAverageRatio(_scpiExtender, 1d, false);

            // Default Off with wrap-around, and a SaveRecallType of 0 rather than 22.
            m_optAttenMinClip = new EnumParameter<PowRfRangeOptCommandType>(true, null);
            m_optAttenMinClip.DefaultValue = PowRfRangeOptCommandType.Off;
            m_optAttenMinClip.DisabledErrorMessage = "";
            m_optAttenMinClip.FormatProvider = null;
            m_optAttenMinClip.Key = "Optimize Mechanical Atten Range";
            m_optAttenMinClip.Value = m_optAttenMinClip.DefaultValue;
            m_optAttenMinClip.WrapAround = true;
            m_optAttenMinClip.SaveRecallType = 0;

            m_calcClimitsFail = new CalcClimitsFail(this);
            // InitializeDataObject must run before Initialize passes this object to
            // DataCollector.Collect.
            m_calcClimitsFail.InitializeDataObject();
            m_calcDataCompPeak = new CalcDataCompPeak(50, true, this);

            // Ieee2005 is both default and current value. Each change rechecks whichever profile
            // parameter belongs to the new standard.
            m_radioStandard = new EnumParameter<WimaxOfdmaRadioStandard>(true, null);
            m_radioStandard.DefaultValue = WimaxOfdmaRadioStandard.Ieee2005;
            m_radioStandard.DisabledErrorMessage = "";
            m_radioStandard.FormatProvider = null;
            m_radioStandard.Key = "WimaxOfdmaRadioStd";
            m_radioStandard.SaveRecallType = 22;
            m_radioStandard.Value = WimaxOfdmaRadioStandard.Ieee2005;
            ScpiExtender.SetScpiCommand(m_radioStandard, "[:SENSe]:RADio:STANdard");
            ScpiExtender.SetScpiQuery(m_radioStandard, "[:SENSe]:RADio:STANdard");
            m_radioStandard.ValueChanged += PreDefBwRestriction;

            // Default 10 MHz. Each change runs PreDefBw2005Restriction with this parameter as
            // sender, which may reject wide profiles or disable the I/Q measurements.
            m_preDefBw2005 = new EnumParameter<WimaxOfdmaPredefBW05>(true, null);
            m_preDefBw2005.DefaultValue = WimaxOfdmaPredefBW05.Bw10MHz;
            m_preDefBw2005.DisabledErrorMessage = "";
            m_preDefBw2005.FormatProvider = null;
            m_preDefBw2005.Key = "WimaxOfdmaPredefY05";
            m_preDefBw2005.SaveRecallType = 22;
            m_preDefBw2005.Value = WimaxOfdmaPredefBW05.Bw10MHz;
            ScpiExtender.SetScpiCommand(m_preDefBw2005, "[:SENSe]:RADio:STANdard:Y05[:PROFile]");
            ScpiExtender.SetScpiQuery(m_preDefBw2005, "[:SENSe]:RADio:STANdard:Y05[:PROFile]");
            m_preDefBw2005.ValueChanged += PreDefBw2005Restriction;

            // Default 8.75 MHz. Each change runs PreDefBwWiBroRestriction, where only the 17.5 MHz
            // member needs the license.
            m_predefBwWiBro = new EnumParameter<WimaxOfdmaPredefWibro>(true, null);
            m_predefBwWiBro.DefaultValue = WimaxOfdmaPredefWibro.Bw8_75MHz;
            m_predefBwWiBro.DisabledErrorMessage = "";
            m_predefBwWiBro.FormatProvider = null;
            m_predefBwWiBro.Key = "WimaxOfdmaPredefWiBro";
            m_predefBwWiBro.SaveRecallType = 22;
            m_predefBwWiBro.Value = WimaxOfdmaPredefWibro.Bw8_75MHz;
            ScpiExtender.SetScpiCommand(m_predefBwWiBro, "[:SENSe]:RADio:STANdard:WIBRo[:PROFile]");
            ScpiExtender.SetScpiQuery(m_predefBwWiBro, "[:SENSe]:RADio:STANdard:WIBRo[:PROFile]");
            m_predefBwWiBro.ValueChanged += PreDefBwWiBroRestriction;

            // Stepping up from 512 moves to 1024 and from 1024 to 2048. MinValue and MaxValue
            // equal the first and last members, so range and sequence agree.
            ExplicitSequence fftSizeSequence = new ExplicitSequence(new double[] { 128d, 512d, 1024d, 2048d });
            ExplicitSequenceProvider fftSizeProvider = new ExplicitSequenceProvider(fftSizeSequence);
            m_fftSize = new IntParameter();
            m_fftSize.Key = "WimaxOfdmaFFTSize";
            m_fftSize.MaxValue = 2048;
            m_fftSize.MinValue = 128;
            m_fftSize.DefaultValue = 1024;
            m_fftSize.Value = m_fftSize.DefaultValue;
            m_fftSize.SaveRecallType = 22;
            m_fftSize.StepProvider = fftSizeProvider;
            m_fftSize.EntryQuantizer = fftSizeProvider;
            _scpiExtender.SetScpiCommand(m_fftSize, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:NFFT");
            _scpiExtender.SetScpiQuery(m_fftSize, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:NFFT");

            m_bwRatio = new EnumParameter<WimaxOfdmaBwRatio>(true, null);
            m_bwRatio.DefaultValue = WimaxOfdmaBwRatio.Ratio28by25;
            m_bwRatio.DisabledErrorMessage = "";
            m_bwRatio.FormatProvider = null;
            m_bwRatio.Key = "WimaxOfdmaBwRatioEnum";
            m_bwRatio.Value = WimaxOfdmaBwRatio.Ratio28by25;
            m_bwRatio.SaveRecallType = 22;
            ScpiExtender.SetScpiCommand(m_bwRatio, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:BWRatio");
            ScpiExtender.SetScpiQuery(m_bwRatio, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:BWRatio");

            m_guardInterval = new EnumParameter<WimaxOfdmaGuardInterval>(true, null);
            m_guardInterval.DefaultValue = WimaxOfdmaGuardInterval.OneEighth;
            m_guardInterval.DisabledErrorMessage = "";
            m_guardInterval.FormatProvider = null;
            m_guardInterval.Key = "WimaxOfdmaGuardIntervalEnum";
            m_guardInterval.Value = WimaxOfdmaGuardInterval.OneEighth;
            m_guardInterval.SaveRecallType = 22;
            ScpiExtender.SetScpiCommand(m_guardInterval, "[:SENSe]:RADio:STANdard:GINTerval:RATio");
            ScpiExtender.SetScpiQuery(m_guardInterval, "[:SENSe]:RADio:STANdard:GINTerval:RATio");

            // Enum form of the frame duration, default Dur5ms; unlike the time parameter below, it
            // is given no SCPI binding here.
            m_frameDurationFp = new EnumParameter<WimaxOfdmaFrameDuration>(true, null);
            m_frameDurationFp.DefaultValue = WimaxOfdmaFrameDuration.Dur5ms;
            m_frameDurationFp.DisabledErrorMessage = "";
            m_frameDurationFp.FormatProvider = null;
            m_frameDurationFp.Key = "WimaxOfdmaFrameDurationEnum";
            m_frameDurationFp.SaveRecallType = 0;
            m_frameDurationFp.Value = m_frameDurationFp.DefaultValue;

            // Step and entry both follow s_frameDurations within the 2 ms to 20 ms range, with a
            // default of 5 ms expressed in seconds.
            ExplicitSequence frameDurationSequence = new ExplicitSequence(s_frameDurations);
            ExplicitSequenceProvider frameDurationProvider = new ExplicitSequenceProvider(frameDurationSequence);
            m_frameDuration = new TimeParameter();
            m_frameDuration.Key = "WimaxOfdmaFrameDuration";
            m_frameDuration.MaxValue = 0.02;
            m_frameDuration.MinValue = 0.002;
            m_frameDuration.DefaultValue = 0.005;
            m_frameDuration.Value = m_frameDuration.DefaultValue;
            m_frameDuration.SaveRecallType = 22;
            m_frameDuration.StepProvider = frameDurationProvider;
            m_frameDuration.EntryQuantizer = frameDurationProvider;
            _scpiExtender.SetScpiCommand(m_frameDuration, "[:SENSe]:RADio:STANdard:FDURation");
            _scpiExtender.SetScpiQuery(m_frameDuration, "[:SENSe]:RADio:STANdard:FDURation");

            // Percentage from 0 to 100 shown with three decimals, default 61.771. Step keys use
            // six-points-per-decade steps, and the knob moves by 1.
            m_downlinkRatio = new DoubleParameter();
            m_downlinkRatio.Key = "WimaxOfdmaDownlinkRatio";
            m_downlinkRatio.DisplayName = "Downlink Ratio";
            m_downlinkRatio.FormatString = "{0:F3}";
            m_downlinkRatio.FormattedValueSuffix = "%";
            m_downlinkRatio.MaxValue = 100d;
            m_downlinkRatio.MinValue = 0d;
            m_downlinkRatio.DefaultValue = 61.771;
            m_downlinkRatio.Value = m_downlinkRatio.DefaultValue;
            m_downlinkRatio.StepProvider = new SixPPDStepProvider();
            m_downlinkRatio.RpgProvider = new ConstantStepProvider(1d);
            m_downlinkRatio.Accuracy = AccuracyFactory.Fixed(3);
            m_downlinkRatio.SaveRecallType = 22;
            _scpiExtender.SetScpiCommand(m_downlinkRatio, "[:SENSe]:RADio:STANdard:DRATio");
            _scpiExtender.SetScpiQuery(m_downlinkRatio, "[:SENSe]:RADio:STANdard:DRATio");

            // Range 31.25 kHz to 200 MHz, default 10 MHz.
            m_nominalBw = new FrequencyParameter();
            m_nominalBw.Key = "WimaxOfdmaNominalBW";
            m_nominalBw.MaxValue = 2e+08;
            m_nominalBw.MinValue = 31250d;
            m_nominalBw.DefaultValue = 1e+07;
            m_nominalBw.Value = m_nominalBw.DefaultValue;
            m_nominalBw.SaveRecallType = 22;
            _scpiExtender.SetScpiCommand(m_nominalBw, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:VALue");
            _scpiExtender.SetScpiQuery(m_nominalBw, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:VALue");

            m_bwRatioList = new ListParameter();
            // MaxLength 2 keeps the list to a numerator and denominator, with default 28 and 25.
            m_bwRatioList.MaxLength = 2;
            m_bwRatioList.ElementType = new IntParameter();
            m_bwRatioList.Key = "WimaxOfdmaBwRatioFraction";
            m_bwRatioList.SaveRecallType = 22;
            ListValue bwRatioDefault = new ListValue(new int[] { 28, 25 });
            m_bwRatioList.DefaultValue = bwRatioDefault;
            m_bwRatioList.Value = m_bwRatioList.DefaultValue;
            _scpiExtender.SetScpiCommand(m_bwRatioList, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:BWRatio:FRACtion");
            _scpiExtender.SetScpiQuery(m_bwRatioList, "[:SENSe]:RADio:STANdard:BANDwidth[:CONFigure]:BWRatio:FRACtion");

            // Two integers, default 1 and 8, matching the OneEighth default of the enum above.
            m_guardIntervalList = new ListParameter();
            m_guardIntervalList.MaxLength = 2;
            m_guardIntervalList.ElementType = new IntParameter();
            m_guardIntervalList.Key = "WimaxOfdmaGuardIntervalFraction";
            m_guardIntervalList.SaveRecallType = 22;
            ListValue guardIntervalDefault = new ListValue(new int[] { 1, 8 });
            m_guardIntervalList.DefaultValue = guardIntervalDefault;
            m_guardIntervalList.Value = guardIntervalDefault;
            _scpiExtender.SetScpiCommand(m_guardIntervalList, "[:SENSe]:RADio:STANdard:GINTerval:RATio:FRACtion");
            _scpiExtender.SetScpiQuery(m_guardIntervalList, "[:SENSe]:RADio:STANdard:GINTerval:RATio:FRACtion");

            m_preselectorCenter = new ImmediateAction();
            // Added to the dictionary unconditionally, so the key exists even when no preselector
            // SCPI command is bound.
            DataDictionary.Add("Preselector Center", m_preselectorCenter);
            if (IoUtils.PreselScpiAvailable)
            {
                _scpiExtender.SetImmediateActionCommand(m_preselectorCenter, ScpiStrings.SensPowRfPcen);
            }

            // The state factories and the map parameters are registered while this manager is
            // alive; disposing it at the end of the block completes that registration.
            using (StateFactoryManager stateFactoryManager = new StateFactoryManager(DataDictionary, _scpiExtender))
            {
                // "Manual" and "Auto" map parameter sets are both registered, with the second
                // argument true.
                stateFactoryManager.Add(new MapParametersStateFactory("Manual", (Keysight.SA.Data.DataDictionary)DataDictionary), true);
                stateFactoryManager.Add(new MapParametersStateFactory("Auto", (Keysight.SA.Data.DataDictionary)DataDictionary), true);

                m_OfdmaMapParameterSeries = new ListParameter();
                m_OfdmaMapParameterSeries.Key = "DemodOfdmaMap_Serialized";
                m_OfdmaMapParameterSeries.ElementType = new StringParameter();
                ScpiExtender.SetScpiCommand(m_OfdmaMapParameterSeries, ":CALCulate:ZMAP:DATA");
                ScpiExtender.SetScpiQuery(m_OfdmaMapParameterSeries, ":CALCulate:ZMAP:DATA");

                // Exported map type starts at Man.
                m_ExportedMapType = new AutoManParameter();
                m_ExportedMapType.Key = "WimaxOfdmaExportedMapType";
                m_ExportedMapType.DefaultValue = AutoMan.Man;
                m_ExportedMapType.Value = m_ExportedMapType.DefaultValue;

                stateFactoryManager.Add(new ModeTriggerParamFactory(DataDictionary, _scpiExtender), true);
            }

            // Follows the radio device: DoStart and RadioDevice_ValueChanged set Bts for a base
            // station and Ms otherwise.
            m_extGainValueSelect = new EnumParameter<ExtGain>(false, null);
            m_extGainValueSelect.Key = "ExternalGainValueSelection";
            m_extGainValueSelect.DefaultValue = ExtGain.Bts;
            m_extGainValueSelect.Value = m_extGainValueSelect.DefaultValue;
            m_extGainValueSelect.SaveRecallType = 22;

            // Noise floor extension state starts with false, gets its SCPI commands, and gets an
            // event helper bound to the mode's events manager.
            m_noiseFloorExtension = NoiseReducStateFactory.CreateNfeState(false);
            NoiseReducStateFactory.AddNfeScpi(_scpiExtender, m_noiseFloorExtension, null);
            m_noiseReducParamEvents = new NoiseReducParamEvents(m_noiseFloorExtension, EventsManager);

            GlobalStateUtility.InitGlobalCenterFrequencySupportedState(DataDictionary);
            GlobalStateUtility.InitGlobalBandLimitExtensionSupportedState(DataDictionary);
        }

        /// <summary>
        /// Hooks the radio device change and the dictionary preset; Dispose removes both handlers.
        /// </summary>
        private void InitializeEvents()
        {
            IEnumParameter<RadioDevice> radioDevice = DataDictionary.SafeGet<IEnumParameter<RadioDevice>>("Radio Device");
            radioDevice.ValueChanged += RadioDevice_ValueChanged;
            ((ISaveRecallable)DataDictionary).Presetted += DataDictionary_Presetted;
        }

        /// <summary>
        /// The external gain dependency is created with RadioDeviceDepInfo's type and added after
        /// it. DependencyResolver.Init in Initialize runs after both have been added.
        /// </summary>
        private void AddDependencyInfos()
        {
            DependencyResolver.Add(new RadioDeviceDepInfo(DataDictionary));
            DependencyResolver.Add(new ExtGainEnumDepInfo(DataDictionary, new Type[] { typeof(RadioDeviceDepInfo) }));
        }

        /// <summary>
        /// Copies the instrument's platform database so the mode's own edits stay in its copy.
        /// Hashtable.Clone is shallow, so objects inside the table are still shared. The copy is
        /// published in this mode's dictionary under the same key.
        /// </summary>
        private void GetPlatformInformation()
        {
            ISystemDataService systemDataService = InstrumentServiceProvider.GetService<ISystemDataService>();
            Hashtable platformDatabase = systemDataService.DataDictionary.SafeGet<Hashtable>("PlatformDatabase");
            m_platformDBItems = (Hashtable)platformDatabase.Clone();
            // Overrides whatever the platform gave, so InitializeDataObjectByMode always starts
            // from 1e9 before snapping.
            m_platformDBItems["CFDefault"] = 1e+09;

            ILogicalLicenseHandler licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
            ILogicalLicenseInfo licenseInfo = licenseHandler.GetLicenseInfo("WiMAX-OFDMA");
            // The license entry is added only when the license exists and its State is true;
            // otherwise the key stays absent.
            if (licenseInfo != null && licenseInfo.State)
            {
                m_platformDBItems["WimaxOfdmaApplicationLicense"] = licenseInfo;
            }
            DataDictionary["PlatformDatabase"] = m_platformDBItems;
        }

        /// <summary>
        /// Before the base start runs, the preamp external gain is disabled and the mobile and base
        /// station gain and loss entries are enabled. Both gain selectors are then matched to the
        /// radio device. Parameters are coupled only after base.DoStart, and Dispose undoes this
        /// through UncoupleParameters.
        /// </summary>
        protected override void DoStart()
        {
            SetExtGainParameterEnabled("ExtGainPreampDb", false);
            SetExtGainParameterEnabled("ExtGainMsDb", true);
            SetExtGainParameterEnabled("ExtGainBtsDb", true);
            SetExtGainParameterEnabled("ExtGainMsLossDb", true);
            SetExtGainParameterEnabled("ExtGainBtsLossDb", true);

            IEnumParameter extGainEnum = DataDictionary.SafeGet<IEnumParameter>("ExtGainEnum");
            IEnumParameter<RadioDevice> radioDevice = (IEnumParameter<RadioDevice>)DataDictionary["Radio Device"];
            // BaseStation selects Bts in both the shared ExtGainEnum and this mode's selection;
            // any other device selects Ms.
            if (radioDevice.Value == RadioDevice.BaseStation)
            {
                extGainEnum.Value = ExtGain.Bts;
                m_extGainValueSelect.Value = ExtGain.Bts;
            }
            else
            {
                extGainEnum.Value = ExtGain.Ms;
                m_extGainValueSelect.Value = ExtGain.Ms;
            }
            base.DoStart();
            CoupleParameters();
        }

        /// <summary>
        /// The lookup result is cast with as, so a key whose entry is absent or of another type is
        /// skipped without error.
        /// </summary>
        private void SetExtGainParameterEnabled(string key, bool enabled)
        {
            IRelativeAmplitudeParameter parameter = m_data[key] as IRelativeAmplitudeParameter;
            if (parameter != null)
            {
                parameter.Enabled = enabled;
            }
        }

        /// <summary>
        /// Adds the base commands, the initiate, pause and resume commands, and the limit-fail,
        /// peak and trigger commands. The map and mask MMEM commands are added only when disk
        /// access is licensed. The tree is kept in _scpiTree.
        /// </summary>
        protected override void AddScpi(ScpiTree theTree)
        {
            base.AddScpi(theTree);
            AddInitPauResCommands(theTree);
            m_calcClimitsFail.AddScpi(theTree);
            m_calcDataCompPeak.AddScpi(theTree);
            _scpiTree = theTree;
            BwcTriggerCommands bwcTriggerCommands = new BwcTriggerCommands(this);
            bwcTriggerCommands.AddScpi(theTree);
            if (LicenseUtil.IsDiskAccessAllowed)
            {
                AddMmemLoadNode();
                AddMmemStoreNode();
                AddMmemLoadMASKNode();
            }
        }

        /// <summary>
        /// Imports a map file through the OfdmaMap serializer. A relative name is placed under the
        /// mode's default data directory; because of Path.Combine, an already rooted name is used
        /// as it is. Without the save and recall service nothing happens.
        /// </summary>
        private void DoLoadZmap(string fileName)
        {
            ISaveRecallService saveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            if (saveRecallService != null)
            {
                fileName = Path.Combine(SaveRecallHelper.GetDataDefaultDirectory(ScpiName), fileName);
                saveRecallService.DoImportDataFromFile(fileName, DataContainerType.OfdmaMap, 0);
            }
        }

        /// <summary>
        /// Exports to the OfdmaMapOmf container, not OfdmaMap, so stores go through the OMF
        /// serializer while loads go through the map serializer. The service may rewrite fileName
        /// through ref.
        /// </summary>
        private void DoStoreZmap(string fileName)
        {
            ISaveRecallService saveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            if (saveRecallService != null)
            {
                fileName = Path.Combine(SaveRecallHelper.GetDataDefaultDirectory(ScpiName), fileName);
                saveRecallService.DoExportDataToFile(ref fileName, DataContainerType.OfdmaMapOmf, 0);
            }
        }

        /// <summary>
        /// Resolves the file under PresetMaskDirectory, with the same Path.Combine rule: a rooted
        /// name is kept unchanged.
        /// </summary>
        private void DoLoadPresetMask(string fileName)
        {
            ISaveRecallService saveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            if (saveRecallService != null)
            {
                fileName = Path.Combine(PresetMaskDirectory, fileName);
                saveRecallService.DoRecallPresetMaskFile(fileName);
            }
        }

        /// <summary>
        /// Every parameter shared this way gets the same SharingInfo flags; only "Periodic Timer
        /// Offset RUI" below uses a different constructor.
        /// </summary>
        private void ShareParameter(string key, string scpiCommand)
        {
            _sharingTable.Add(key, new SharingInfo(scpiCommand, null, true, true, null));
        }

        /// <summary>
        /// Fills _sharingTable with the dictionary keys this mode shares with other modes and their
        /// SCPI commands. It then applies the whole table in one StateSharing.Configure call, which
        /// must stay last so that every entry is included.
        /// </summary>
        private void ConfParameterSharing()
        {
            ShareParameter("Radio Device", "[:SENSe]:RADio:STANdard:DEVice");
            ShareParameter("Center Frequency", "[:SENSe]:FREQuency:CENTer");
            ShareParameter("Center Frequency Step", "[:SENSe]:FREQuency:CENTer:STEP[:INCRement]");
            ShareParameter("Center Frequency Step State", "[:SENSe]:FREQuency:CENTer:STEP:AUTO");
            ShareParameter("Video Trigger Level", ":TRIGger[:SEQuence]:VIDeo:LEVel");
            ShareParameter("Video Trigger Slope", ":TRIGger[:SEQuence]:VIDeo:SLOPe");
            ShareParameter("Video Trigger Delay", ":TRIGger[:SEQuence]:VIDeo:DELay");
            ShareParameter("Video Trigger Delay State", ":TRIGger[:SEQuence]:VIDeo:DELay:STATe");
            ShareParameter("Line Trigger Slope", ":TRIGger[:SEQuence]:LINE:SLOPe");
            ShareParameter("Line Trigger Delay", ":TRIGger[:SEQuence]:LINE:DELay");
            ShareParameter("Line Trigger Delay State", ":TRIGger[:SEQuence]:LINE:DELay:STATe");
            ShareParameter("External Array Trigger Level", ScpiStrings.TrigSeqExtLev);
            ShareParameter("External Array Trigger Slope", ScpiStrings.TrigSeqExtSlop);
            ShareParameter("External Array Trigger Delay", ScpiStrings.TrigSeqExtDel);
            ShareParameter("External Array Trigger Delay State", ScpiStrings.TrigSeqExtDelStat);
            ShareParameter("External Array Trigger Zero Span Delay Comp", ScpiStrings.TrigSeqExtDelComp);
            ShareParameter("RFBurst Trigger Level Abs", ":TRIGger[:SEQuence]:RFBurst:LEVel:ABSolute");
            ShareParameter("RFBurst Trigger Level Type", ":TRIGger[:SEQuence]:RFBurst:LEVel:TYPE");
            ShareParameter("RFBurst Trigger Level Rel", ":TRIGger[:SEQuence]:RFBurst:LEVel:RELative");
            ShareParameter("RFBurst Trigger Slope", ":TRIGger[:SEQuence]:RFBurst:SLOPe");
            ShareParameter("RFBurst Trigger Delay", ":TRIGger[:SEQuence]:RFBurst:DELay");
            ShareParameter("RFBurst Trigger Delay State", ":TRIGger[:SEQuence]:RFBurst:DELay:STATe");
            ShareParameter("RFBurst Trigger Zero Span Delay Comp", ":TRIGger[:SEQuence]:RFBurst:DELay:COMPensation");
            ShareParameter("RFBurst Trigger Freq Selectivity", ":TRIGger[:SEQuence]:RFBurst:FSELectivity[:STATe]");
            ShareParameter("Periodic Timer Period", ":TRIGger[:SEQuence]:FRAMe:PERiod");
            // Built with its own flags, false and true, instead of the ShareParameter defaults.
            _sharingTable.Add("Periodic Timer Offset RUI", new SharingInfo(":TRIGger[:SEQuence]:FRAMe:ADJust", false, true));
            ShareParameter("Periodic Timer Offset MUI", ":TRIGger[:SEQuence]:FRAMe:OFFSet");
            ShareParameter("Periodic Timer Reset Offset Display", ":TRIGger[:SEQuence]:FRAMe:OFFSet:DISPlay:RESet");
            ShareParameter("Periodic Timer Sync Source", ":TRIGger[:SEQuence]:FRAMe:SYNC");
            ShareParameter("GateFrameSyncHoldoff", "TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff");
            ShareParameter("GateFrameSyncHoldoffState", "TRIGger[:SEQuence]:FRAMe:SYNC:HOLDoff:STATe");
            ShareParameter("Periodic Timer Trigger Delay", ":TRIGger[:SEQuence]:FRAMe:DELay");
            ShareParameter("Periodic Timer Trigger Delay State", ":TRIGger[:SEQuence]:FRAMe:DELay:STATe");
            ShareParameter("Automatic Trigger Time", "TRIGger[:SEQuence]:ATRigger[:TIME]");
            ShareParameter("Automatic Trigger Time State", ":TRIGger[:SEQuence]:ATRigger:STATe");
            ShareParameter("Trigger Holdoff", "TRIGger[:SEQuence]:HOLDoff");
            ShareParameter("Trigger Holdoff State", ":TRIGger[:SEQuence]:HOLDoff:STATe");
            ShareParameter("RFBurst Trigger Bandwidth", ":TRIGger[:SEQuence]:RFBurst:PATH");
            ShareParameter("RFBurst Trigger Bandwidth Auto", ":TRIGger[:SEQuence]:RFBurst:PATH:AUTO");
            ShareParameter("Period Timer RfBurst Trigger Bandwidth", ":TRIGger[:SEQuence]:FRAMe:PATH");
            ShareParameter("Period Timer RfBurst Trigger Bandwidth Auto", ":TRIGger[:SEQuence]:FRAMe:PATH:AUTO");

            // These helpers add their own backplane, internal trigger and stepped-bucket entries
            // to the same table.
            BackplaneTriggerParamSharing.AddSharingInfo(_sharingTable);
            InternalTriggerParamSharing.AddSharingInfo(_sharingTable);
            SteppedBucketsParamSharing.AddSharingInfo(_sharingTable);

            // When the hardware feature is missing, the key is still shared but with an empty
            // command, so no SCPI command is bound for it.
            ShareParameter("Mechanical Atten", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAtt : string.Empty);
            ShareParameter("Mechanical Atten Auto", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttAuto : string.Empty);
            ShareParameter("Electrical Atten", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEatt : string.Empty);
            ShareParameter("Electrical Atten State", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfEattStat : string.Empty);
            ShareParameter("Pre-Adjust Atten", ScpiStrings.SensPowRfRangOptAtt);
            ShareParameter("RF Input Range", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfRangAuto : string.Empty);
            ShareParameter("Mechanical Atten Step Size", IoUtils.AttenIsAvailable ? ScpiStrings.SensPowRfAttStep : string.Empty);
            ShareParameter("Max Mixer Level", ScpiStrings.SensPowRfMixRangUpp);
            ShareParameter("Internal Preamp", IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainStat : string.Empty);
            ShareParameter("Internal Preamp Band", IoUtils.InternalPreampAvailable ? ScpiStrings.SensPowRfGainBand : string.Empty);
            ShareParameter("Preselector Adjust", IoUtils.PreselScpiAvailable ? ScpiStrings.SensPowRfPadj : string.Empty);
            ShareParameter("FrontEnd Gain", ScpiStrings.ServPowFeGain);
            ShareParameter("FrontEnd Gain Mode", ScpiStrings.ServPowFeGainMode);
            ShareParameter("RangeInDbm", IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRange : string.Empty);
            ShareParameter("Mixer Level Offset", IoUtils.RFInputPowerRangingAvailable ? ScpiStrings.SensPowRfRangeMixOffset : string.Empty);

            // Gate state entries are added by the gate factory with true.
            GateParamFactory.AddStateSharing(_sharingTable, true);

            ShareParameter("BBIQ Range Auto", "[:SENSe]:VOLTage:IQ:RANGe:AUTO");
            ShareParameter("BBIQ Range QSameAsI", "[:SENSe]:VOLTage:IQ:MIRRored");
            ShareParameter("BBIQ I Range", "[:SENSe]:VOLTage:IQ:I:RANGe:LEVel");
            ShareParameter("BBIQ Q Range", "[:SENSe]:VOLTage:IQ:Q:RANGe:LEVel");
            ShareParameter("BBIQ Mag Trigger Level", ":TRIGger[:SEQuence]:IQMag:LEVel");
            ShareParameter("BBIQ Mag Trigger Slope", ":TRIGger[:SEQuence]:IQMag:SLOPe");
            ShareParameter("BBIQ Mag Trigger Delay", ":TRIGger[:SEQuence]:IQMag:DELay");
            ShareParameter("BBIQ Mag Trigger Delay State", ":TRIGger[:SEQuence]:IQMag:DELay:STATe");
            ShareParameter("BBIQ I Trigger Level", ":TRIGger[:SEQuence]:IDEMod:LEVel");
            ShareParameter("BBIQ I Trigger Slope", ":TRIGger[:SEQuence]:IDEMod:SLOPe");
            ShareParameter("BBIQ I Trigger Delay", ":TRIGger[:SEQuence]:IDEMod:DELay");
            ShareParameter("BBIQ I Trigger Delay State", ":TRIGger[:SEQuence]:IDEMod:DELay:STATe");
            ShareParameter("BBIQ Q Trigger Level", ":TRIGger[:SEQuence]:QDEMod:LEVel");
            ShareParameter("BBIQ Q Trigger Slope", ":TRIGger[:SEQuence]:QDEMod:SLOPe");
            ShareParameter("BBIQ Q Trigger Delay", ":TRIGger[:SEQuence]:QDEMod:DELay");
            ShareParameter("BBIQ Q Trigger Delay State", ":TRIGger[:SEQuence]:QDEMod:DELay:STATe");
            ShareParameter("BBIQ I Input Trigger Level", ":TRIGger[:SEQuence]:IINPut:LEVel");
            ShareParameter("BBIQ I Input Trigger Slope", ":TRIGger[:SEQuence]:IINPut:SLOPe");
            ShareParameter("BBIQ I Input Trigger Delay", ":TRIGger[:SEQuence]:IINPut:DELay");
            ShareParameter("BBIQ I Input Trigger Delay State", ":TRIGger[:SEQuence]:IINPut:DELay:STATe");
            ShareParameter("BBIQ Q Input Trigger Level", ":TRIGger[:SEQuence]:QINPut:LEVel");
            ShareParameter("BBIQ Q Input Trigger Slope", ":TRIGger[:SEQuence]:QINPut:SLOPe");
            ShareParameter("BBIQ Q Input Trigger Delay", ":TRIGger[:SEQuence]:QINPut:DELay");
            ShareParameter("BBIQ Q Input Trigger Delay State", ":TRIGger[:SEQuence]:QINPut:DELay:STATe");
            ShareParameter("BBIQ Aux Mag Trigger Level", ":TRIGger[:SEQuence]:AIQMag:LEVel");
            ShareParameter("BBIQ Aux Mag Trigger Slope", ":TRIGger[:SEQuence]:AIQMag:SLOPe");
            ShareParameter("BBIQ Aux Mag Trigger Delay", ":TRIGger[:SEQuence]:AIQMag:DELay");
            ShareParameter("BBIQ Aux Mag Trigger Delay State", ":TRIGger[:SEQuence]:AIQMag:DELay:STATe");
            ShareParameter("BBIQ Aux Mag Trigger CF", ":TRIGger[:SEQuence]:AIQMag:CENTer");
            ShareParameter("BBIQ Aux Mag Trigger BW", ":TRIGger[:SEQuence]:AIQMag:BANDwidth");
            ShareParameter("Microwave Path Control", IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PATH" : string.Empty);
            ShareParameter("Microwave Preselector Bypass BWC", IoUtils.PreselScpiAvailable ? "[:SENSe]:POWer[:RF]:MW:PRESelector[:STATe]" : string.Empty);

            StateSharing.Configure(this, _sharingTable);
        }

        /// <summary>
        /// After a preset, a PreampMaxFreq of 0 in the platform copy means no preamp. Both preamp
        /// parameters are then disabled with an English "not installed" message. Otherwise only
        /// their disabled messages are reset to the localized "not available in current state"
        /// text, and Enabled is left as it is.
        /// </summary>
        private void DataDictionary_Presetted(object sender, EventArgs e)
        {
            // The cast to double assumes PreampMaxFreq is present and boxed as a double; a missing
            // or differently typed entry throws here.
            double preampMaxFreq = (double)m_platformDBItems["PreampMaxFreq"];
            bool preampAvailable = true;
            if (preampMaxFreq == 0d)
            {
                preampAvailable = false;
            }
            IBooleanParameter internalPreamp = m_data.SafeGet<IBooleanParameter>("Internal Preamp");
            IEnumParameter internalPreampBand = m_data.SafeGet<IEnumParameter>("Internal Preamp Band");
            if (!preampAvailable)
            {
                internalPreamp.Enabled = false;
                internalPreampBand.Enabled = false;
                internalPreamp.DisabledErrorMessage = ApplicationResourceHelper.GetEnglishMessage(CommonResources.PreampNotInstalled);
                internalPreampBand.DisabledErrorMessage = ApplicationResourceHelper.GetEnglishMessage(CommonResources.PreampNotInstalled);
                return;
            }
            internalPreamp.DisabledErrorMessage = ApplicationResourceHelper.GetMessage(CommonResources.NotAvailableInCurrentState);
            internalPreampBand.DisabledErrorMessage = ApplicationResourceHelper.GetMessage(CommonResources.NotAvailableInCurrentState);
        }

        public override IMeasurement CurrentMeasurement
        {
            get
            {
                return base.CurrentMeasurement;
            }
            // Null is ignored. With the InformationBW license active, an I/Q measurement is
            // refused when the 2005 standard uses the 28 MHz profile and the hardware lacks
            // DIFB40M. The refusal posts an error and keeps the old measurement. Without the
            // license, the switch goes ahead and MeasurementSwitched applies the profile
            // restrictions afterwards.
            set
            {
                if (value != null)
                {
                    ILogicalLicenseHandler licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
                    ILogicalLicenseInfo informationBwLicense = licenseHandler.GetLicenseInfo("InformationBW");
                    IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();
                    if (informationBwLicense != null && informationBwLicense.State)
                    {
                        // Swept here means anything other than waveform, modulation analysis, CCDF
                        // or PvT.
                        bool isSweptMeasurement = !(value is WaveformMeas) && !(value is WimaxOfdmaModAnalysisMeasurement) && !(value is CcdfMeasurement) && !(value is PvTMeasurement);
                        // A missing DIFB40MAvailable entry counts as false; the cast to bool
                        // assumes the entry is boxed as bool.
                        bool difb40MAvailable = m_platformDBItems.Contains("DIFB40MAvailable") && (bool)m_platformDBItems["DIFB40MAvailable"];
                        if (!isSweptMeasurement && !difb40MAvailable && m_preDefBw2005.Value.Equals(WimaxOfdmaPredefBW05.Bw28MHz) && m_radioStandard.Value.Equals(WimaxOfdmaRadioStandard.Ieee2005))
                        {
                            messageService.PostErrorMsg(ScpiStatusNumber.IllegalProgramName, "");
                            return;
                        }
                    }
                    base.CurrentMeasurement = value;
                    // ACPR, SEM, channel power and OBW post an advisory when the gate is off; the
                    // switch itself still happens.
                    bool needsGate = value is AcprMeasurement || value is SemMeasurement || value is ChpMeasurement || value is ObwMeasurement;
                    bool gateOn = DDUtil.ExtractBoolVal(DataDictionary, "GateState");
                    if (needsGate && !gateOn)
                    {
                        messageService.PostAdvisoryMsg("Gate required for valid results");
                    }
                }
            }
        }

        /// <summary>
        /// Detaches every handler attached in Initialize, InitializeDataObjects and
        /// InitializeEvents, and uncouples parameters before the base disposal. The null checks let
        /// disposal proceed when setup stopped partway.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MeasurementSwappedEvent -= MeasurementSwitched;
                UncoupleParameters();
                if (m_radioStandard != null)
                {
                    m_radioStandard.ValueChanged -= PreDefBwRestriction;
                }
                if (m_preDefBw2005 != null)
                {
                    m_preDefBw2005.ValueChanged -= PreDefBw2005Restriction;
                }
                if (m_predefBwWiBro != null)
                {
                    m_predefBwWiBro.ValueChanged -= PreDefBwWiBroRestriction;
                }
                if (DataDictionary != null)
                {
                    IEnumParameter<RadioDevice> radioDevice = DataDictionary["Radio Device"] as IEnumParameter<RadioDevice>;
                    if (radioDevice != null)
                    {
                        radioDevice.ValueChanged -= RadioDevice_ValueChanged;
                    }
                    ((ISaveRecallable)DataDictionary).Presetted -= DataDictionary_Presetted;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Checks the 2005 profile passed as sender against the license, the hardware flag and the
        /// current measurement type. A disallowed profile disables the I/Q measurements if the
        /// current measurement is swept; otherwise it posts an error and restores PreviousValue. It
        /// also sets which wide members can be chosen. A sender that is not an enum parameter is
        /// ignored.
        /// </summary>
        private void PreDefBw2005Restriction(object sender, EventArgs e)
        {
            IEnumParameter profile = sender as IEnumParameter;
            if (profile != null)
            {
                bool isSweptMeasurement = !(CurrentMeasurement is WaveformMeas) && !(CurrentMeasurement is WimaxOfdmaModAnalysisMeasurement) && !(CurrentMeasurement is CcdfMeasurement) && !(CurrentMeasurement is PvTMeasurement);
                ILogicalLicenseHandler licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
                ILogicalLicenseInfo informationBwLicense = licenseHandler.GetLicenseInfo("InformationBW");
                bool hasInformationBwLicense = informationBwLicense != null && informationBwLicense.State;
                bool difb40MAvailable = m_platformDBItems.Contains("DIFB40MAvailable") && (bool)m_platformDBItems["DIFB40MAvailable"];
                bool isWideProfile = profile.Value.Equals(WimaxOfdmaPredefBW05.Bw14MHz)
                    || profile.Value.Equals(WimaxOfdmaPredefBW05.Bw15MHz)
                    || profile.Value.Equals(WimaxOfdmaPredefBW05.Bw17_5MHz)
                    || profile.Value.Equals(WimaxOfdmaPredefBW05.Bw20MHz)
                    || profile.Value.Equals(WimaxOfdmaPredefBW05.Bw28MHz);
                // True only for a 14, 15, 17.5, 20 or 28 MHz profile when neither the license nor
                // the DIFB40M hardware is present.
                bool wideProfileNotAllowed = !(hasInformationBwLicense | difb40MAvailable) & isWideProfile;
                bool allowedByLicense = isSweptMeasurement | hasInformationBwLicense;
                bool allowedByHardware = isSweptMeasurement | difb40MAvailable;
                // Reduces to swept, licensed or DIFB40M present: any one of these keeps the four
                // wide members below 28 MHz selectable.
                bool wideProfilesEnabled = allowedByLicense | allowedByHardware;
                // 28 MHz without DIFB40M fails even with the license. Example: modulation
                // analysis, license present, no DIFB40M, 28 MHz gives an error and a revert, while
                // 20 MHz passes and re-enables the I/Q measurements. For ACPR with neither license
                // nor hardware at 20 MHz, the profile is kept and the I/Q measurements are
                // disabled.
                if ((!difb40MAvailable && profile.Value.Equals(WimaxOfdmaPredefBW05.Bw28MHz)) | wideProfileNotAllowed)
                {
                    if (isSweptMeasurement)
                    {
                        DisableMeasurements(m_IqMeasurements);
                    }
                    else
                    {
                        IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();
                        messageService.PostErrorMsg(ScpiStatusNumber.ParameterNotAllowed, "");
                        profile.Value = profile.PreviousValue;
                    }
                }
                else
                {
                    EnableMeasurements(m_IqMeasurements);
                }
                // Member states are recomputed on every call, even after a revert. On an I/Q
                // measurement, 28 MHz is selectable only with DIFB40M, regardless of the license.
                profile.Members[WimaxOfdmaPredefBW05.Bw14MHz].Enabled = wideProfilesEnabled;
                profile.Members[WimaxOfdmaPredefBW05.Bw15MHz].Enabled = wideProfilesEnabled;
                profile.Members[WimaxOfdmaPredefBW05.Bw17_5MHz].Enabled = wideProfilesEnabled;
                profile.Members[WimaxOfdmaPredefBW05.Bw20MHz].Enabled = wideProfilesEnabled;
                profile.Members[WimaxOfdmaPredefBW05.Bw28MHz].Enabled = allowedByHardware;
            }
        }

        /// <summary>
        /// WiBro counterpart with a single wide profile, 17.5 MHz, that depends only on the
        /// InformationBW license. The hardware flag plays no part. The error, revert and enable or
        /// disable flow matches the 2005 handler.
        /// </summary>
        private void PreDefBwWiBroRestriction(object sender, EventArgs e)
        {
            IEnumParameter profile = sender as IEnumParameter;
            if (profile != null)
            {
                bool isSweptMeasurement = !(CurrentMeasurement is WaveformMeas) && !(CurrentMeasurement is WimaxOfdmaModAnalysisMeasurement) && !(CurrentMeasurement is CcdfMeasurement) && !(CurrentMeasurement is PvTMeasurement);
                ILogicalLicenseHandler licenseHandler = LicenseHandlerHelper.GetLicenseHandler();
                ILogicalLicenseInfo informationBwLicense = licenseHandler.GetLicenseInfo("InformationBW");
                bool hasInformationBwLicense = informationBwLicense != null && informationBwLicense.State;
                bool isWideProfile = profile.Value.Equals(WimaxOfdmaPredefWibro.Bw17_5MHz);
                bool wideProfileNotAllowed = !hasInformationBwLicense & isWideProfile;
                // This value is not read later in this method.
                bool allowedByLicense = isSweptMeasurement | hasInformationBwLicense;
                if (wideProfileNotAllowed)
                {
                    if (isSweptMeasurement)
                    {
                        DisableMeasurements(m_IqMeasurements);
                    }
                    else
                    {
                        IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();
                        messageService.PostErrorMsg(ScpiStatusNumber.ParameterNotAllowed, "");
                        profile.Value = profile.PreviousValue;
                    }
                }
                else
                {
                    EnableMeasurements(m_IqMeasurements);
                }
                // Unlike the 2005 handler, the 17.5 MHz member follows the license alone, so it is
                // unavailable without the license even on swept measurements.
                profile.Members[WimaxOfdmaPredefWibro.Bw17_5MHz].Enabled = hasInformationBwLicense;
            }
        }

        /// <summary>
        /// Called when the radio standard changes and from MeasurementSwitched. It forwards to the
        /// check for the profile parameter of the selected standard, passing that parameter as
        /// sender, so the handler inspects the profile and not the standard.
        /// </summary>
        private void PreDefBwRestriction(object sender, EventArgs e)
        {
            IEnumParameter standard = sender as IEnumParameter;
            if (standard != null)
            {
                if (standard.Value.Equals(WimaxOfdmaRadioStandard.Ieee2005))
                {
                    PreDefBw2005Restriction(m_preDefBw2005, EventArgs.Empty);
                    return;
                }
                PreDefBwWiBroRestriction(m_predefBwWiBro, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps the external gain selection in step with the radio device, as DoStart does at
        /// start: BaseStation gives Bts, and every other device gives Ms.
        /// </summary>
        private void RadioDevice_ValueChanged(object sender, EventArgs e)
        {
            IEnumParameter<RadioDevice> radioDevice = (IEnumParameter<RadioDevice>)DataDictionary["Radio Device"];
            if (radioDevice.Value == RadioDevice.BaseStation)
            {
                m_extGainValueSelect.Value = ExtGain.Bts;
                return;
            }
            m_extGainValueSelect.Value = ExtGain.Ms;
        }

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// PresetMaskDirectory, which reads it.
        /// </summary>
        private static string FOLDER_NAME_FOR_MASK = Path.Combine("WIMAXOFDMA", "data", "masks");
        /// <summary>
        /// Resolved once per process from the personal folder, and used by DoLoadPresetMask for
        /// relative mask file names.
        /// </summary>
        private static string PresetMaskDirectory = Path.Combine(SaveRecallHelper.GetPersonalFolder(Environment.SpecialFolderOption.None), FOLDER_NAME_FOR_MASK);
    }
}
