/*
 * Adds a Radio Device rotary key (BS or MS) and a Radio Std branch key to the common mode-setup
 * panel, binds both to dictionary parameters, and aims Radio Std at its submenu using the
 * application passed in.
 */
using Agilent.SA.Application;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;
using Keysight.SA.Data;

namespace Agilent.SA.WimaxOfdma
{
    internal class WiMaxModeSetupPanelInfo : ModeSetupPanelBaseInfo
    {
        private IRotarySoftKeyInfo m_RadioDeviceButton;                   // Radio Device (BS or MS)
        private IOneOfNBranchSoftKeyInfo m_RadioStdButton;                // Radio Std
        public WiMaxModeSetupPanelInfo(IDataDictionary dic, object[] args)
            : base(dic, args, true)
        {

            // The loop uses m_RadioStdButton, which InitializeComponent must already have created;
            // if args holds no IApplication, the key gets no branch context.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] is IApplication)
                {
                    m_RadioStdButton.BranchContext = new SoftPanelActivationInfo(typeof(RadioStdPanelInfo), new object[] { args[i] });
                    break;
                }
            }


        }

        #region Components

        /// <summary>
        /// Initializes supplementary UI components.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            m_RadioDeviceButton = SoftKeyInfoFactory.CreateInstance<IRotarySoftKeyInfo>();
            m_RadioStdButton = SoftKeyInfoFactory.CreateInstance<IOneOfNBranchSoftKeyInfo>();

            // Radio Device (BS or MS)
            m_RadioDeviceButton.HelpContext = 20000;
            m_RadioDeviceButton.ButtonStyle = RotaryStyle.Type1;
            m_RadioDeviceButton.LabelText1 = "Radio Device";
            m_RadioDeviceButton.Position = 0;
            m_RadioDeviceButton.Name = "RadioDevice Button";
            m_RadioDeviceButton.AddElement("BS", RadioDevice.BaseStation);				//Base Station
            m_RadioDeviceButton.AddElement("MS", RadioDevice.MobileStation);			//Mobile Station
            m_RadioDeviceButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter<RadioDevice>>("Radio Device");

            // Std soft key
            m_RadioStdButton.HelpContext = 20001;
            m_RadioStdButton.ButtonStyle = OneOfNBranchStyle.Type1;
            m_RadioStdButton.Position = 1;
            m_RadioStdButton.LabelText1 = "Radio Std";
            m_RadioStdButton.Name = "Radio Std";
            m_RadioStdButton.SelectedEnumParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaRadioStd");

            Add(m_RadioDeviceButton);
            Add(m_RadioStdButton);

            HelpContext = 20022;

        }
        #endregion Components


    }
}
