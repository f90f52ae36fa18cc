/*
 * Builds a soft-key panel of eleven predefined bandwidth keys and ties the selected key to an
 * enumerated parameter from the data dictionary. The constructor stores the owning application
 * from its arguments. InitializeButton then creates, configures and adds every key, and BindData
 * groups the same keys into one one-of-N list bound to the "WimaxOfdmaPredefY05" parameter.
 * InitializeButton must run first, because BindData builds its list from the key fields that
 * InitializeButton assigns. Each key carries a WimaxOfdmaPredefBW05 value as its button data and
 * uses ReturnToPrevious as its branch context.
 */
using System;
using System.Resources;

using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Utils;
using Keysight.SA.Data;

namespace Agilent.SA.WimaxOfdma
{
	/// <summary>
    /// Predefined bandwidth selection panel for 802.16e-2005
	/// </summary>
	internal class PredefBwPanelInfo : SoftPanelInfo
	{
		#region member variables
		/// <summary>
		/// One selection key per bandwidth, from 1.25 MHz up to 28 MHz. These fields stay null
		/// until InitializeButton replaces them with factory instances.
		/// </summary>
		private IOneOfNSelectionSoftKeyInfo	m_Bw1_25MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw3_5MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw5MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw7MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw8_75MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw10MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw14MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw15MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw17_5MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw20MButton;
		private IOneOfNSelectionSoftKeyInfo	m_Bw28MButton;
		/// <summary>
		/// Owning application, taken from the first constructor argument.
		/// </summary>
		private IApplication		m_parentApp	 = null;
		#endregion 
		
		#region Construction/Destruction
		/// <summary>
		/// Constructor for The PredefBwPanelInfo
		/// </summary>
		public PredefBwPanelInfo(IDataDictionary dic, Object[] args) : base(dic, args)
		{
			// The first argument must be an IApplication. An empty array makes the next line
			// throw, and an object of another type leaves m_parentApp null through the "as" cast.
			AssertUtil.DebugAssert("PredefBwPanelInfo C'tor", (args.Length > 0 && args[0] is IApplication));
			m_parentApp = args[0] as IApplication;
			// The order matters: BindData reads the key fields that InitializeButton fills in.
			InitializeButton();
			BindData();
		}	

		#endregion

		/// <summary>
		/// Each field, still null here, is passed to the factory, and the instance the factory
		/// returns overwrites it. Every key then gets the same set of attributes; only its data,
		/// label and name differ.
		/// </summary>
		private void InitializeButton()
		{
			//Initialize button
			m_Bw1_25MButton = SoftKeyInfoFactory.CreateInstance(m_Bw1_25MButton);
			m_Bw3_5MButton = SoftKeyInfoFactory.CreateInstance(m_Bw3_5MButton);
			m_Bw5MButton = SoftKeyInfoFactory.CreateInstance(m_Bw5MButton);
			m_Bw7MButton = SoftKeyInfoFactory.CreateInstance(m_Bw7MButton);
			m_Bw8_75MButton = SoftKeyInfoFactory.CreateInstance(m_Bw8_75MButton);
			m_Bw10MButton = SoftKeyInfoFactory.CreateInstance(m_Bw10MButton);
			m_Bw14MButton = SoftKeyInfoFactory.CreateInstance(m_Bw14MButton);
			m_Bw15MButton = SoftKeyInfoFactory.CreateInstance(m_Bw15MButton);
			m_Bw17_5MButton = SoftKeyInfoFactory.CreateInstance(m_Bw17_5MButton);
			m_Bw20MButton = SoftKeyInfoFactory.CreateInstance(m_Bw20MButton);
			m_Bw28MButton = SoftKeyInfoFactory.CreateInstance(m_Bw28MButton);


			#region button attribute setting
			// Every key in this panel shares the branch context, style, help context 20002, key
			// state and UserEnabled setting. Only ButtonData, LabelText1 and Name change from key
			// to key, and Name repeats the field name.
			m_Bw1_25MButton.BranchContext = ReturnToPrevious;
			// This is the enumeration value the key stands for in the one-of-N list that BindData
			// binds to the parameter.
			m_Bw1_25MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw1_25MHz ;
			m_Bw1_25MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw1_25MButton.HelpContext = 20002;
			m_Bw1_25MButton.KeyState = SoftKeyStates.Default;
			m_Bw1_25MButton.LabelText1 = "1.25MHz";
			m_Bw1_25MButton.Name = "m_Bw1_25MButton";
			// UserEnabled is set to false on all eleven keys.
			m_Bw1_25MButton.UserEnabled = false ;

			m_Bw3_5MButton.BranchContext = ReturnToPrevious;
			m_Bw3_5MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw3_5MHz ;
			m_Bw3_5MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw3_5MButton.HelpContext = 20002;
			m_Bw3_5MButton.KeyState = SoftKeyStates.Default;
			m_Bw3_5MButton.LabelText1 = "3.5MHz";
			m_Bw3_5MButton.Name = "m_Bw3_5MButton";
			m_Bw3_5MButton.UserEnabled = false ;

			m_Bw5MButton.BranchContext = ReturnToPrevious;
			m_Bw5MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw5MHz ;
			m_Bw5MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw5MButton.HelpContext = 20002;
			m_Bw5MButton.KeyState = SoftKeyStates.Default;
			m_Bw5MButton.LabelText1 = "5MHz";
			m_Bw5MButton.Name = "m_Bw5MButton";
			m_Bw5MButton.UserEnabled = false ;

			m_Bw7MButton.BranchContext = ReturnToPrevious;
			m_Bw7MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw7MHz ;
			m_Bw7MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw7MButton.HelpContext = 20002;
			m_Bw7MButton.KeyState = SoftKeyStates.Default;
			m_Bw7MButton.LabelText1 = "7MHz";
			m_Bw7MButton.Name = "m_Bw7MButton";
			m_Bw7MButton.UserEnabled = false ;

			m_Bw8_75MButton.BranchContext = ReturnToPrevious;
			m_Bw8_75MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw8_75MHz ;
			m_Bw8_75MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw8_75MButton.HelpContext = 20002;
			m_Bw8_75MButton.KeyState = SoftKeyStates.Default;
			m_Bw8_75MButton.LabelText1 = "8.75MHz";
			m_Bw8_75MButton.Name = "m_Bw8_75MButton";
			m_Bw8_75MButton.UserEnabled = false;

			m_Bw10MButton.BranchContext = ReturnToPrevious;
			m_Bw10MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw10MHz ;
			m_Bw10MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw10MButton.HelpContext = 20002;
			m_Bw10MButton.KeyState = SoftKeyStates.Default;
			m_Bw10MButton.LabelText1 = "10MHz";
			m_Bw10MButton.Name = "m_Bw10MButton";
			m_Bw10MButton.UserEnabled = false ;

			m_Bw14MButton.BranchContext = ReturnToPrevious;
			m_Bw14MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw14MHz ;
			m_Bw14MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw14MButton.HelpContext = 20002;
			m_Bw14MButton.KeyState = SoftKeyStates.Default;
			m_Bw14MButton.LabelText1 = "14MHz";
			m_Bw14MButton.Name = "m_Bw14MButton";
			m_Bw14MButton.UserEnabled = false;

			m_Bw15MButton.BranchContext = ReturnToPrevious;
			m_Bw15MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw15MHz ;
			m_Bw15MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw15MButton.HelpContext = 20002;
			m_Bw15MButton.KeyState = SoftKeyStates.Default;
			m_Bw15MButton.LabelText1 = "15MHz";
			m_Bw15MButton.Name = "m_Bw15MButton";
			m_Bw15MButton.UserEnabled = false;

			m_Bw17_5MButton.BranchContext = ReturnToPrevious;
			m_Bw17_5MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw17_5MHz ;
			m_Bw17_5MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw17_5MButton.HelpContext = 20002;
			m_Bw17_5MButton.KeyState = SoftKeyStates.Default;
			m_Bw17_5MButton.LabelText1 = "17.5MHz";
			m_Bw17_5MButton.Name = "m_Bw17_5MButton";
			m_Bw17_5MButton.UserEnabled = false;

			m_Bw20MButton.BranchContext = ReturnToPrevious;
			m_Bw20MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw20MHz ;
			m_Bw20MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw20MButton.HelpContext = 20002;
			m_Bw20MButton.KeyState = SoftKeyStates.Default;
			m_Bw20MButton.LabelText1 = "20MHz";
			m_Bw20MButton.Name = "m_Bw20MButton";
			m_Bw20MButton.UserEnabled = false ;

			m_Bw28MButton.BranchContext = ReturnToPrevious;
			m_Bw28MButton.ButtonData = Agilent.SA.Types.WimaxOfdmaPredefBW05.Bw28MHz ;
			m_Bw28MButton.ButtonStyle = ImmediateActionStyle.Default;
			m_Bw28MButton.HelpContext = 20002;
			m_Bw28MButton.KeyState = SoftKeyStates.Default;
			m_Bw28MButton.LabelText1 = "28MHz";
			m_Bw28MButton.Name = "m_Bw28MButton";
			m_Bw28MButton.UserEnabled = false;
			#endregion

			//Add buttons
			this.Add(m_Bw1_25MButton);
			// Keys are added in ascending bandwidth order, the same order BindData uses for the
			// one-of-N list.
			this.Add(m_Bw3_5MButton);
			this.Add(m_Bw5MButton);
			this.Add(m_Bw7MButton);
			this.Add(m_Bw8_75MButton);
			this.Add(m_Bw10MButton);
			this.Add(m_Bw14MButton);
			this.Add(m_Bw15MButton);
			this.Add(m_Bw17_5MButton);
			this.Add(m_Bw20MButton);
			this.Add(m_Bw28MButton);
			// The panel uses help context 20002, the same number as its keys.
			this.HelpContext = 20002;
			//Set PanelInfo name and title
			this.Name = "PredefBwPanelInfo";
			// The WiBro bandwidth panel uses this same title; the Name set above is what tells the
			// two panels apart.
			this.Title = "Preset Profile" ;
		}

		/// <summary>
		/// Groups the eleven keys so that the one selected key reflects the value of the bound
		/// enumerated parameter.
		/// </summary>
		private void BindData()
		{
			OneOfNInfoList oneOfNInfoList = new OneOfNInfoList(new IOneOfNSelectionInfo[]{m_Bw1_25MButton, m_Bw3_5MButton, m_Bw5MButton, m_Bw7MButton, m_Bw8_75MButton, m_Bw10MButton, m_Bw14MButton, m_Bw15MButton, m_Bw17_5MButton, m_Bw20MButton, m_Bw28MButton});
			// The parameter is looked up by name in the dictionary passed to the base constructor.
			oneOfNInfoList.BindParameter = _dataDictionary.SafeGet<IEnumParameter>("WimaxOfdmaPredefY05");
			// The list only takes effect once it is added to the base class's collection.
			base.OneOfNInfoListCollection.Add(oneOfNInfoList);
		}
	}

}
