/*
 * Builds a soft-key panel of three WiBro bandwidth keys bound to the "WimaxOfdmaPredefWiBro"
 * enumerated parameter. It also switches the 17.5 MHz key on or off depending on the current
 * measurement and the "InformationBW" license. The constructor runs InitializeButton, then
 * BindData, then BindActivateEvent, which registers OnMeasurementSwitched as the activation
 * handler and also calls it once right away. ConnectEvents and DisconnectEvents attach and detach
 * the same handler on the application's measurement-swapped event, so the key state is checked
 * again whenever the measurement changes.
 */
using System;

using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.Data;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements.Waveform;
using Agilent.SA.Measurements.WimaxOfdmaModAnalysisMeasurement;
using Agilent.SA.Measurements.Ccdf;
using Agilent.SA.Measurements.PvT;

namespace Agilent.SA.WimaxOfdma
{
	/// <summary>
    /// Predefined bandwidth selection panel for Wibro
	/// </summary>
	internal class PredefBwWiBroPanelInfo : SoftPanelInfo
	{
		#region member variables
		/// <summary>
		/// Keys for 4.375, 8.75 and 17.5 MHz. The 17.5 MHz key is the only one whose Enabled state
		/// is changed after setup.
		/// </summary>
		private IOneOfNSelectionSoftKeyInfo	m_Bw4_375MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw8_75MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw17_5MButton;
		/// <summary>
		/// Owning application. OnMeasurementSwitched reads its current measurement, and it is the
		/// source of the swap event.
		/// </summary>
		private IApplication		m_parentApp	 = null;
		#endregion 
		
		#region Construction/Destruction
		/// <summary>
		/// Constructor for The PredefBwWiBroPanelInfo
		/// </summary>
		public PredefBwWiBroPanelInfo(IDataDictionary dic, Object[] args) : base(dic, args)
		{
			// Same rule as the other bandwidth panel: args[0] must be an IApplication. Otherwise
			// m_parentApp is null, and OnMeasurementSwitched, which runs during construction,
			// would throw on it.
			AssertUtil.DebugAssert("PredefBwPanelInfo C'tor", (args.Length > 0 && args[0] is IApplication));
			m_parentApp = args[0] as IApplication;
			InitializeButton();
			BindData();
			// Must come after InitializeButton, because the handler it calls right away writes to
			// m_Bw17_5MButton.
			BindActivateEvent();
		}

		#endregion

		private void InitializeButton()
		{
			//Initialize button
			m_Bw4_375MButton = SoftKeyInfoFactory.CreateInstance(m_Bw4_375MButton);
			m_Bw8_75MButton = SoftKeyInfoFactory.CreateInstance(m_Bw8_75MButton);
			m_Bw17_5MButton = SoftKeyInfoFactory.CreateInstance(m_Bw17_5MButton);

			#region button attribute setting

			m_Bw4_375MButton.BranchContext = ReturnToPrevious;
			m_Bw4_375MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefWibro.Bw4_375MHz ;
			m_Bw4_375MButton.ButtonStyle = ImmediateActionStyle.Default;
			// All three keys and the panel use help context 20003, while the other bandwidth panel
			// uses 20002.
			m_Bw4_375MButton.HelpContext = 20003;
			m_Bw4_375MButton.KeyState = SoftKeyStates.Default;
			m_Bw4_375MButton.LabelText1 = "4.375MHz";
			m_Bw4_375MButton.Name = "m_Bw4_375MButton";
			m_Bw4_375MButton.UserEnabled = false ;

			m_Bw8_75MButton.BranchContext = ReturnToPrevious;
			m_Bw8_75MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefWibro.Bw8_75MHz ;
			m_Bw8_75MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw8_75MButton.HelpContext = 20003;
			m_Bw8_75MButton.KeyState = SoftKeyStates.Default;
			m_Bw8_75MButton.LabelText1 = "8.75MHz";
			m_Bw8_75MButton.Name = "m_Bw8_75MButton";
			m_Bw8_75MButton.UserEnabled = false;

			m_Bw17_5MButton.BranchContext = ReturnToPrevious;
			m_Bw17_5MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefWibro.Bw17_5MHz;
			m_Bw17_5MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw17_5MButton.HelpContext = 20003;
			m_Bw17_5MButton.KeyState = SoftKeyStates.Default;
			m_Bw17_5MButton.LabelText1 = "17.5MHz";
			m_Bw17_5MButton.Name = "m_Bw17_5MButton";
			m_Bw17_5MButton.UserEnabled = false;
			#endregion

			//Add buttons
			this.Add(m_Bw4_375MButton);
			this.Add(m_Bw8_75MButton);
			this.Add(m_Bw17_5MButton);
			this.HelpContext = 20003;
			//Set PanelInfo name and title
			this.Name = "PredefBwWiBroPanelInfo";
			this.Title = "Preset Profile" ;
		}

		private void BindData()
		{
			OneOfNInfoList oneOfNInfoList = new OneOfNInfoList(new IOneOfNSelectionInfo[]{m_Bw4_375MButton,m_Bw8_75MButton,m_Bw17_5MButton});
			oneOfNInfoList.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaPredefWiBro");
			base.OneOfNInfoListCollection.Add(oneOfNInfoList);
		}


		/// <summary>
		/// Updates the panel on activation and once right away.
		/// </summary>
		private void BindActivateEvent()
		{
			// The first call below sets the 17.5 MHz key's state at construction, before any
			// activation or swap event arrives.
			this.ActiveContext = new EventHandler(OnMeasurementSwitched);
			OnMeasurementSwitched(this, EventArgs.Empty);
        }


		protected override void ConnectEvents()
		{
			m_parentApp.MeasurementSwappedEvent += new EventHandler(OnMeasurementSwitched);
		}

		protected override void DisconnectEvents()
		{
			// Removing a newly created delegate still detaches the handler, because delegates
			// compare equal when they have the same target and method.
			m_parentApp.MeasurementSwappedEvent -= new EventHandler(OnMeasurementSwitched);
		}


		/// <summary>
		/// If the current measurement is one of the four listed types, bMeasuredProhibited is
		/// false, and the key stays enabled only when the license exists and its State is true. For
		/// example, with the Waveform measurement and no license, infoBwDisabled is true, so the
		/// key is disabled. With any other measurement, bMeasuredProhibited is true, so
		/// infoBwDisabled is false and the key is enabled whatever the license says.
		/// </summary>
		void OnMeasurementSwitched(object sender, EventArgs e)
		{
			// For some measurements the 17.5MHz key needs the information bandwidth license
			bool bMeasuredProhibited = 
					!(m_parentApp.CurrentMeasurement      is WaveformMeas)
				 && !(m_parentApp.CurrentMeasurement      is WimaxOfdmaModAnalysisMeasurement)
				 && !(m_parentApp.CurrentMeasurement      is CcdfMeasurement)
				 && !(m_parentApp.CurrentMeasurement      is PvTMeasurement);
			
			ILogicalLicenseHandler lh = LicenseHandlerHelper.GetLicenseHandler();
			// A null result counts the same as a license whose State is false.
			ILogicalLicenseInfo info = lh.GetLicenseInfo("InformationBW");

			bool infoBwDisabled = !bMeasuredProhibited && (info == null || !info.State);
			m_Bw17_5MButton.Enabled = !infoBwDisabled;
		}


		#region Public properties
		/// <summary>
		/// The 4.375MHz push button
		/// Read-only
		/// </summary>
		public IOneOfNSelectionSoftKeyInfo Bw4_375MHzButton
		{
			// The three read-only properties return the key fields directly, so callers share the
			// same instances the panel uses.
			get { return m_Bw4_375MButton;} 
		}

		/// <summary>
		/// The 8.75MHz push button
		/// Read-only
		/// </summary>
		public IOneOfNSelectionSoftKeyInfo Bw8_75MHzButton
		{
			get { return m_Bw8_75MButton;} 
		}

		/// <summary>
		/// The 17.5MHz push button
		/// Read-only
		/// </summary>
		public IOneOfNSelectionSoftKeyInfo Bw17_5MHzButton
		{
			get { return m_Bw17_5MButton;} 
		}

		#endregion

	}
}
