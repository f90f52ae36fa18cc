/*
 * Builds the radio-standard panel: two branch keys, IEEE 802.16e-2005 and WiBro, grouped in a
 * one-of-N list bound to the "WimaxOfdmaRadioStd" parameter. Each key opens StdSetupPanelInfo and
 * passes along the first constructor argument together with the standard the key stands for. The
 * key labels are read from resources, while the help contexts, names and button data are set in
 * code.
 */
using System;
using System.Text;
using System.Resources;

using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.Data;


namespace Agilent.SA.WimaxOfdma
{
	/// <summary>
	/// Radio standard selection panel.
	/// </summary>
	internal class RadioStdPanelInfo : SoftPanelInfo
	{
		#region member variables
		IOneOfNSelectionBranchSoftKeyInfo m_802_16e_2005Button;
        IOneOfNSelectionBranchSoftKeyInfo m_wiBroButton;
			

		#endregion

		#region Construction/Destruction
		/// <summary>
		/// Constructor for The RadioStdPanelInfo
		/// </summary>
		public RadioStdPanelInfo(IDataDictionary dic, Object[] args) : base(dic, args)
		{
			
			// Only checks that there is at least one argument. args[0] is passed on unchecked to
			// both branch targets.
			AssertUtil.DebugAssert("RadioStdPanelInfo", (args.Length>=1));
			InitializePanel(args);
			BindData();
		}

		private void InitializePanel(Object[] args)
		{
			// Resources are looked up by this type. If a label key is missing, GetString returns
			// null and the key gets no label text.
			ResourceManager rm = new ResourceManager(typeof(RadioStdPanelInfo));

			#region Buttons
			m_802_16e_2005Button = SoftKeyInfoFactory.CreateInstance(m_802_16e_2005Button);
			m_802_16e_2005Button.HelpContext = 20002;
			m_802_16e_2005Button.KeyState = SoftKeyStates.Default;
			m_802_16e_2005Button.LabelText1 = rm.GetString("m_802_16e_2005ButtonLabelText1");
			m_802_16e_2005Button.Name = "m_802_16e_2005Button";
			m_802_16e_2005Button.ButtonData = Agilent.SA.Types.WimaxOfdmaRadioStandard.Ieee2005;
			m_802_16e_2005Button.ButtonStyle = BranchStyle.Default;
			// The WimaxOfdmaRadioStandard value appears twice: as ButtonData for the one-of-N
			// binding, and as the second argument that tells StdSetupPanelInfo which standard to
			// set up.
			m_802_16e_2005Button.BranchContext = new SoftPanelActivationInfo(typeof(StdSetupPanelInfo), new Object[]{args[0],Agilent.SA.Types.WimaxOfdmaRadioStandard.Ieee2005});

			m_wiBroButton = SoftKeyInfoFactory.CreateInstance(m_wiBroButton);
			m_wiBroButton.HelpContext = 20003;
			m_wiBroButton.KeyState = SoftKeyStates.Default;
			m_wiBroButton.LabelText1 = rm.GetString("m_wiBroButtonLabelText1");
			m_wiBroButton.Name = "m_wiBroButton";
			m_wiBroButton.ButtonData = Agilent.SA.Types.WimaxOfdmaRadioStandard.WiBro;
			m_wiBroButton.ButtonStyle = BranchStyle.Default;
			m_wiBroButton.BranchContext = new SoftPanelActivationInfo(typeof(StdSetupPanelInfo), new Object[]{args[0],Agilent.SA.Types.WimaxOfdmaRadioStandard.WiBro});
			#endregion

			this.Add(m_802_16e_2005Button);
			this.Add(m_wiBroButton);
			this.HelpContext = 20001;
			this.Title = "Radio Std" ;
			// Name is copied from Title, so changing the title also changes the panel name.
			this.Name = this.Title;
		}

				
		#endregion

		private void BindData()
		{
			// The keys are listed in the same order in which they are added to the panel.
			OneOfNInfoList RadioStdInfoList = new OneOfNInfoList(new IOneOfNSelectionInfo[]{m_802_16e_2005Button,m_wiBroButton});
			RadioStdInfoList.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaRadioStd");
			base.OneOfNInfoListCollection.Add(RadioStdInfoList);
		}
	}
}
