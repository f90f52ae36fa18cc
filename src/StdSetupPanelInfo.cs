/*
 * Builds the standard-setup soft panel for WiMAX OFDMA: a preset-profile key, a separator, then
 * keys for FFT size, BW ratio, guard interval, frame duration and downlink ratio. The constructor
 * first creates and lays out the keys, then binds them to data-dictionary parameters. Binding must
 * come second because it writes into the key objects that the layout step creates. The radio
 * standard found in the constructor arguments decides which preset-profile submenu, parameter,
 * help context and panel title are used.
 */
using System;
using Agilent.SA.Application;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Keysight.SA.Data;

namespace Agilent.SA.WimaxOfdma
{
    internal class StdSetupPanelInfo : SoftPanelInfo
    {

        /// <summary>
        /// args goes unchanged to the base panel and to both setup steps; BindData reads the radio
        /// standard from it and forwards the whole array to the preset-profile submenu.
        /// </summary>
        public StdSetupPanelInfo(IDataDictionary dic, object[] args)
            : base(dic, args)
        {
            InitializePanel(args);
            BindData(args);
        }

        #region Soft Keys
        /// <summary>
        /// Its branch target and selected parameter are left unset by InitializePanel and filled in
        /// by BindData, because both depend on the radio standard.
        /// </summary>
        private IOneOfNBranchSoftKeyInfo m_PreDefBwButton;                 // Preset Profile

        private IOneOfNBranchSoftKeyInfo m_FftSizeButton;                    // FFT Size
       
        private IOneOfNBranchSoftKeyInfo m_BwRatioButton;                  // BW Ratio

        private IOneOfNBranchSoftKeyInfo m_GuardIntervalButton;           // Guard Interval

        private IOneOfNBranchSoftKeyInfo m_FrameDurationButton;               // Frame Duration

        /// <summary>
        /// Bound to a double parameter instead of opening a submenu, so InitializePanel gives it no
        /// branch context and no readback.
        /// </summary>
        private IActiveFunctionSoftKeyInfo m_DownlinkRatioButton;              // Downlink Ratio

        #endregion Soft Keys

        private void InitializePanel(object[] args)
        {

            // Preset Profile
            m_PreDefBwButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();
            m_PreDefBwButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_PreDefBwButton.LabelText1 = "Preset Profile";
            m_PreDefBwButton.Name = "Preset Profile";
            m_PreDefBwButton.Readback1 = " ";

            // FFT Size
            m_FftSizeButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();
            m_FftSizeButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_FftSizeButton.HelpContext = 20004;
            m_FftSizeButton.LabelText1 = "FFT Size";
            m_FftSizeButton.Name = "FFT Size";
            m_FftSizeButton.Readback1 = " ";
            // Each of the four parameter branch keys opens its own fixed submenu type, whatever
            // the radio standard; only the preset-profile key varies.
            m_FftSizeButton.BranchContext = new SoftPanelActivationInfo(typeof(FftSizePanelInfo));

            // Bw Ratio
            m_BwRatioButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();
            m_BwRatioButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_BwRatioButton.HelpContext = 20005;
            m_BwRatioButton.LabelText1 = "BW Ratio";
            m_BwRatioButton.Name = "BW Ratio";
            m_BwRatioButton.Readback1 = " ";
            m_BwRatioButton.BranchContext = new SoftPanelActivationInfo(typeof(BwRatioPanelInfo));

            // Guard Interval
            m_GuardIntervalButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();
            m_GuardIntervalButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_GuardIntervalButton.HelpContext = 20006;
            m_GuardIntervalButton.LabelText1 = "Guard Interval";
            m_GuardIntervalButton.Name = "Guard Interval";
            m_GuardIntervalButton.Readback1 = " ";
            m_GuardIntervalButton.BranchContext = new SoftPanelActivationInfo(typeof(GuardIntervalPanelInfo));

            // Frame Duration
            m_FrameDurationButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();
            m_FrameDurationButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_FrameDurationButton.HelpContext = 20007;
            m_FrameDurationButton.LabelText1 = "Frame Duration";
            m_FrameDurationButton.Name = "Frame Duration";
            m_FrameDurationButton.Readback1 = " ";
            m_FrameDurationButton.BranchContext = new SoftPanelActivationInfo(typeof(FrameDurationPanelInfo));

            // Downlink Ratio
            m_DownlinkRatioButton = SoftKeyInfoFactory.CreateInstance<IActiveFunctionSoftKeyInfo>();
            m_DownlinkRatioButton.ButtonStyle = ActiveFunctionStyle.Type1;
            m_DownlinkRatioButton.HelpContext = 20008;
            m_DownlinkRatioButton.LabelText1 = "Downlink Ratio";
            m_DownlinkRatioButton.Name = "Downlink Ratio";


            // The order of the Add calls sets the key order on the panel: preset profile first,
            // then a separator, then the five parameter keys in the order they were created above.
            Add(m_PreDefBwButton);
            AddSeparator();

            Add(m_FftSizeButton);
            Add(m_BwRatioButton);
            Add(m_GuardIntervalButton);
            Add(m_FrameDurationButton);
            Add(m_DownlinkRatioButton);

            Name = "StdSetupPanelInfo";
        }
        /// <summary>
        /// Chooses the standard-specific preset-profile binding, then binds the five remaining keys
        /// to fixed dictionary parameters that are the same for every standard.
        /// </summary>
        private void BindData(object[] args)
        {
            WimaxOfdmaRadioStandard currentRadStd = WimaxOfdmaRadioStandard.TMOFF;                    // Default value
            // The scan does not stop at the first match, so if args holds several
            // WimaxOfdmaRadioStandard values the last one wins; for example [WiBro, TMOFF] ends
            // with TMOFF and therefore gets the 802.16e-2005 set.
            for (int i = 0; i < args.Length; i++)                                           // Evaluate the current radio standard
            {
                if (args[i] is WimaxOfdmaRadioStandard)
                {
                    currentRadStd = (WimaxOfdmaRadioStandard)args[i];     //Convert to WIMAX Current Radio Standard
                }
            }

            // Only WiBro selects the WiBro profile list, help context and title. Every other
            // standard, including the TMOFF default, gets the 802.16e-2005 set.
            if (currentRadStd == WimaxOfdmaRadioStandard.WiBro)
            {
                // args is forwarded so the WiBro preset submenu receives the same context this
                // panel was built with.
                m_PreDefBwButton.BranchContext = new SoftPanelActivationInfo(typeof(PredefBwWiBroPanelInfo), args);
                m_PreDefBwButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaPredefWiBro");
                m_PreDefBwButton.HelpContext = 20003;
                HelpContext = 20003;
                Title = "WiBro";
            }
            else
            {
                m_PreDefBwButton.BranchContext = new SoftPanelActivationInfo(typeof(PredefBwPanelInfo), args);
                m_PreDefBwButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaPredefY05");
                m_PreDefBwButton.HelpContext = 20002;
                HelpContext = 20002;
                Title = "802.16e-2005";
            }
            // FFT size is an integer parameter bound through SelectedDataParameter, whereas BW
            // ratio, guard interval and frame duration are enum parameters.
            m_FftSizeButton.SelectedDataParameter = _dataDictionary.SafeGet<IIntParameter>("WimaxOfdmaFFTSize");
            m_BwRatioButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaBwRatioEnum");
            m_GuardIntervalButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaGuardIntervalEnum");
            m_FrameDurationButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaFrameDurationEnum");
            m_DownlinkRatioButton.SelectedDataParameter = _dataDictionary.SafeGet<IDoubleParameter>("WimaxOfdmaDownlinkRatio");
        }

    }
}
