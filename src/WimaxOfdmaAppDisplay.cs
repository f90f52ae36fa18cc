/*
 * Hosts the WiMAX OFDMA application's measurement views and wires up its mode-setup, export,
 * import and recall panels. The constructor that takes an application checks that it also
 * implements IOfdmaMapContainer. It then registers export and import panels with the save/recall
 * service under the application's name, creates a view for each measurement the application
 * provides, and adjusts the recall panel. When mode setup is requested, the current measurement
 * view's panel is switched to WiMaxModeSetupPanelInfo and handed the same application object.
 */
using System;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Measurements.Acpr;
using Agilent.SA.Measurements.ChannelPower;
using Agilent.SA.Measurements.OccupiedBW;
using Agilent.SA.Measurements.PvT;
using Agilent.SA.Measurements.Sem;
using Agilent.SA.Measurements.Waveform;
using Agilent.SA.Measurements.Ccdf;
using Agilent.SA.Measurements.MonitorSpectrum;
using Agilent.SA.Measurements.SpuriousEmission;
using Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement;

namespace Agilent.SA.WimaxOfdma
{
    public class WimaxOfdmaAppDisplay : ApplicationView
    {

        /// <summary>
        /// The application passed to the constructor, kept under its IOfdmaMapContainer interface;
        /// the export panel, the import panel and the mode-setup panel all receive this same
        /// object.
        /// </summary>
        private IOfdmaMapContainer m_ParentApp;
        private System.ComponentModel.Container components;

        #region Constructor
        /// <summary>
        /// Constructor for the application display
        /// </summary>
        public WimaxOfdmaAppDisplay()
        {
            // Only the designer container is created here; no views or panels are registered, and
            // m_ParentApp stays null.
            InitializeComponent();
        }

        /// <summary>
        /// Constructor for the application display
        /// </summary>
        /// <param name="theStyle">Instrument style</param>
        public WimaxOfdmaAppDisplay(InstrumentStyle theStyle, IApplication theApp)
            : base(theStyle, theApp)
        {
            InitializeComponent();

            // The cast must succeed, since the export, import and mode-setup panels all take this
            // object; an application without the interface throws before anything is registered.
            m_ParentApp = theApp as IOfdmaMapContainer;
            if (null == m_ParentApp)
            {
                throw new Exception("Application should have an interface of IOfdmaMapContainer");
            }
            ISaveRecallUI saveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>() as ISaveRecallUI;
            SoftPanel exportPanel = new Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement.ExportPanel(DataDictionary, (IApplication)m_ParentApp);
            // Both panels are registered under the application's name, once as Export and once as
            // Import.
            saveRecallService.Register(SaveRecallPanelType.Export, _application.Name, exportPanel);
            SoftPanel importPanel = new Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement.ImportPanel(DataDictionary, (IApplication)m_ParentApp);
            saveRecallService.Register(SaveRecallPanelType.Import, _application.Name, importPanel);

            CreateMeasurementDisplay();
            InitializeRecallSoftPanel();


        }
        #endregion Constructor

        #region Measurement Display
        /// <summary>
        /// Create the measurement displayed
        /// </summary>
        private void CreateMeasurementDisplay()
        {
            // With no application nothing is added. Each measurement is looked up by its short ID
            // and gets a view only if the application returns it, so a missing measurement is
            // skipped rather than causing a failure.
            if (null != Application)
            {

                IMeasurement measAcp = Application.GetMeasurement("ACP");
                if (null != measAcp)
                {
                    AddView(measAcp, typeof(AcprViewContainer), null);
                }

                IMeasurement measChan = Application.GetMeasurement("CHP");
                if (null != measChan)
                {
                    AddView(measChan, typeof(ChpViewContainer), null);
                }

                IMeasurement measOcc = Application.GetMeasurement("OBW");
                if (null != measOcc)
                {
                    AddView(measOcc, typeof(ObwViewContainer), null);
                }

                IMeasurement measWaveform = Application.GetMeasurement("WAV");
                if (null != measWaveform)
                {
                    AddView(measWaveform, typeof(WimaxOfdmaWaveformViewContainer), null);
                }

                IMeasurement measPowerStat = Application.GetMeasurement("PST");
                if (null != measPowerStat)
                {
                    AddView(measPowerStat, typeof(CcdfViewContainer), null);
                }

                IMeasurement measSEM = Application.GetMeasurement("SEM");
                if (null != measSEM)
                {
                    // The SEM and PvT views receive constructor arguments (the measurement, this
                    // display and the Barscan mode); the other views get null.
                    AddView(measSEM, typeof(SemMeasurementViewContainer), new object[] { measSEM, this, MeasMode.Barscan });
                }


                IMeasurement measMonitSpec = Application.GetMeasurement("MON");
                if (null != measMonitSpec)
                {
                    AddView(measMonitSpec, typeof(WimaxMonitorSpecViewContainer), null);
                }

                IMeasurement measSpurious = Application.GetMeasurement("SPUR");
                if (null != measSpurious)
                {
                    AddView(measSpurious, typeof(SpuriousEmissionViewContainer), null);
                }

                IMeasurement measModAnalysis = Application.GetMeasurement("EVM");
                if (null != measModAnalysis)
                {
                    AddView(measModAnalysis, typeof(WimaxOfdmaModAnalysisViewContainer), null);
                }

                IMeasurement measPvT = Application.GetMeasurement("PVT");
                if (null != measPvT)
                {
                    AddView(measPvT, typeof(PvTViewContainer), new object[] { measPvT, this, MeasMode.Barscan });
                }

                // _currentMeasView is not assigned in this method; when it is non-null it becomes
                // the active view, and when it is null the active view is left as it was.
                if (null != _currentMeasView)
                {
                    ActiveMeasurementView = (IMeasurementViewContainer)_currentMeasView;
                }
            }
        }
        #endregion Measurement Display

        #region Mode Setup Panel

        /// <summary>
        /// Processes the mode setup
        /// </summary>
        protected override void ProcessModeSetup()
        {
            // m_ParentApp is passed as the only argument; because it is the application object,
            // the mode-setup panel's constructor finds it as IApplication and uses it for the
            // Radio Std submenu.
            _currentMeasView.PanelBase.SetContext(new SoftPanelActivationInfo(typeof(WiMaxModeSetupPanelInfo), new object[] { m_ParentApp }));
        }
        #endregion Mode Setup Panel

        #region Methods for the recall soft panel

        /// <summary>
        /// Initializes the recall soft key.
        /// </summary>
        private void InitializeRecallSoftPanel()
        {
            Agilent.SA.Application.RecallPanel recallPanel;
            // The recall panel is taken from the panel provider by type; if the provider has none,
            // both changes below are skipped.
            recallPanel = PanelBase.AppPanelProvider[typeof(Agilent.SA.Application.RecallPanel)] as Agilent.SA.Application.RecallPanel;
            if (null != recallPanel)
            {
                recallPanel.TraceUpdateButton.Visible = false;
                recallPanel.StateButton.SupplementalText = "";
            }
        }
        #endregion Methods for the recall soft panel

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here, and only on explicit disposal; the base class
            // is always asked to clean up.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion Windows Form Designer generated code
        #endregion Component Designer generated code

    }
}
