// Stand-in for the analyzer framework: soft keys, soft panels and the PanelBase that works the menus.
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.AppCommon
{
    public enum SoftKeyStates { Default, Enabled }
    public enum BranchStyle { Default }
    public enum ImmediateActionStyle { Default, Normal }
    public enum RotaryStyle { Type1 }
    public enum OneOfNBranchStyle { Type1 }
    public enum ActiveFunctionStyle { Type1 }

    public interface ISoftKeyInfo
    {
        string Name { get; set; }
        string LabelText1 { get; set; }
        string Readback1 { get; set; }
        int HelpContext { get; set; }
        int Position { get; set; }
        SoftKeyStates KeyState { get; set; }
        object ButtonStyle { get; set; }
        object ButtonData { get; set; }
        bool Enabled { get; set; }
        bool UserEnabled { get; set; }
        SoftPanelActivationInfo BranchContext { get; set; }
        IEnumParameter SelectedEnumParameter { get; set; }
        IParameter SelectedDataParameter { get; set; }
        void AddElement(string label, object value);
    }

    public interface IOneOfNSelectionInfo : ISoftKeyInfo { }
    public interface IOneOfNSelectionSoftKeyInfo : IOneOfNSelectionInfo { }
    public interface IOneOfNSelectionBranchSoftKeyInfo : IOneOfNSelectionInfo { }
    public interface IRotarySoftKeyInfo : ISoftKeyInfo { }
    public interface IOneOfNBranchSoftKeyInfo : ISoftKeyInfo { }
    public interface IActiveFunctionSoftKeyInfo : ISoftKeyInfo { }

    /// <summary>
    /// One soft key; what it does when pressed follows from what is set on it.
    /// </summary>
    public class SoftKeyInfo : IOneOfNSelectionSoftKeyInfo, IOneOfNSelectionBranchSoftKeyInfo, IRotarySoftKeyInfo, IOneOfNBranchSoftKeyInfo, IActiveFunctionSoftKeyInfo
    {
        public string Name { get; set; }
        public string LabelText1 { get; set; }
        public string Readback1 { get; set; }
        public string SupplementalText { get; set; }
        public int HelpContext { get; set; }
        public int Position { get; set; }
        public SoftKeyStates KeyState { get; set; }
        public object ButtonStyle { get; set; }
        public object ButtonData { get; set; }
        public bool Enabled { get; set; } = true;
        public bool UserEnabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public SoftPanelActivationInfo BranchContext { get; set; }
        public IEnumParameter SelectedEnumParameter { get; set; }
        public IParameter SelectedDataParameter { get; set; }
        public List<KeyValuePair<string, object>> Elements { get; } = new List<KeyValuePair<string, object>>();

        public void AddElement(string label, object value)
        {
            Elements.Add(new KeyValuePair<string, object>(label, value));
        }

        /// <summary>
        /// The bound parameter's value (a rotary key shows its element's label), else Readback1.
        /// </summary>
        public string Readback
        {
            get
            {
                IParameter parameter = (IParameter)SelectedEnumParameter ?? SelectedDataParameter;
                if (parameter == null)
                {
                    return Readback1;
                }
                foreach (KeyValuePair<string, object> element in Elements.Where(e => Equals(e.Value, parameter.Value)))
                {
                    return element.Key;
                }
                return parameter.FormattedValue;
            }
        }
    }

    public static class SoftKeyInfoFactory
    {
        public static T CreateInstance<T>() where T : class
        {
            return new SoftKeyInfo() as T;
        }

        public static T CreateInstance<T>(T current) where T : class
        {
            return CreateInstance<T>();
        }
    }

    /// <summary>
    /// Keys of which one is selected: the one whose ButtonData is the bound parameter's value.
    /// </summary>
    public class OneOfNInfoList : List<IOneOfNSelectionInfo>
    {
        public OneOfNInfoList()
        {
        }

        public OneOfNInfoList(IOneOfNSelectionInfo[] keys)
            : base(keys)
        {
        }

        public IParameter BindParameter { get; set; }
    }
}

namespace Agilent.SA.Application
{
    using Agilent.SA.AppCommon;

    public class SoftPanelActivationInfo
    {
        public SoftPanelActivationInfo(Type panelType)
            : this(panelType, null)
        {
        }

        public SoftPanelActivationInfo(Type panelType, object[] args)
        {
            PanelType = panelType;
            Args = args;
        }

        public Type PanelType { get; }
        public object[] Args { get; }
    }

    public class SoftPanelInfo
    {
        public static readonly SoftPanelActivationInfo ReturnToPrevious = new SoftPanelActivationInfo(null);

        protected IDataDictionary _dataDictionary;

        public SoftPanelInfo(IDataDictionary dic)
        {
            _dataDictionary = dic;
        }

        public SoftPanelInfo(IDataDictionary dic, object[] args)
            : this(dic)
        {
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public int HelpContext { get; set; }
        public List<SoftKeyInfo> Keys { get; } = new List<SoftKeyInfo>();
        public List<OneOfNInfoList> OneOfNInfoListCollection { get; } = new List<OneOfNInfoList>();
        public EventHandler ActiveContext { get; set; }

        public void Add(ISoftKeyInfo key)
        {
            Keys.Add((SoftKeyInfo)key);
        }

        public void AddSeparator()
        {
        }

        protected virtual void ConnectEvents()
        {
        }

        protected virtual void DisconnectEvents()
        {
        }

        internal void Activate(bool connect)
        {
            if (connect)
            {
                ConnectEvents();
            }
            ActiveContext?.Invoke(this, EventArgs.Empty);
        }

        internal void Deactivate()
        {
            DisconnectEvents();
        }

        public OneOfNInfoList ListOf(SoftKeyInfo key)
        {
            return OneOfNInfoListCollection.FirstOrDefault(list => list.Contains(key));
        }

        public bool IsSelected(SoftKeyInfo key)
        {
            OneOfNInfoList list = ListOf(key);
            return list != null && Equals(list.BindParameter.Value, key.ButtonData);
        }
    }

    public class SoftPanel : SoftPanelInfo
    {
        public SoftPanel(IDataDictionary dic)
            : base(dic)
        {
        }
    }

    public class ModeSetupPanelBaseInfo : SoftPanelInfo
    {
        public ModeSetupPanelBaseInfo(IDataDictionary dic, object[] args, bool hasModeKeys)
            : base(dic, args)
        {
            Title = "Mode Setup";
            InitializeComponent();
        }

        protected virtual void InitializeComponent()
        {
        }
    }

    /// <summary>
    /// The host's Recall menu.
    /// </summary>
    public class RecallPanel : SoftPanelInfo
    {
        public RecallPanel(IDataDictionary dic)
            : base(dic)
        {
            Title = "Recall";
            StateButton = new SoftKeyInfo { LabelText1 = "State", SupplementalText = "From File" };
            TraceUpdateButton = new SoftKeyInfo { LabelText1 = "Trace Update" };
            Add(StateButton);
            Add(TraceUpdateButton);
        }

        public SoftKeyInfo StateButton { get; }
        public SoftKeyInfo TraceUpdateButton { get; }
    }

    public class AppPanelProvider
    {
        private readonly Dictionary<Type, SoftPanelInfo> m_panels = new Dictionary<Type, SoftPanelInfo>();

        public SoftPanelInfo this[Type panelType]
        {
            get { SoftPanelInfo panel; m_panels.TryGetValue(panelType, out panel); return panel; }
            set { m_panels[panelType] = value; }
        }
    }

    /// <summary>
    /// Shows the menus: a stack of panels, the one on top shown, and the key presses on it.
    /// </summary>
    public class PanelBase
    {
        private readonly IDataDictionary m_dataDictionary;
        private readonly Stack<SoftPanelInfo> m_panels = new Stack<SoftPanelInfo>();

        public PanelBase(IDataDictionary dic)
        {
            m_dataDictionary = dic;
            AppPanelProvider[typeof(RecallPanel)] = new RecallPanel(dic);
        }

        public AppPanelProvider AppPanelProvider { get; } = new AppPanelProvider();

        public SoftPanelInfo CurrentPanel
        {
            get { return m_panels.Count == 0 ? null : m_panels.Peek(); }
        }

        public void SetContext(SoftPanelActivationInfo info)
        {
            if (info == SoftPanelInfo.ReturnToPrevious)
            {
                Return();
                return;
            }
            object[] ctorArgs = info.Args == null ? new object[] { m_dataDictionary } : new object[] { m_dataDictionary, info.Args };
            Show((SoftPanelInfo)Activator.CreateInstance(info.PanelType, ctorArgs));
        }

        public void Show(SoftPanelInfo panel)
        {
            m_panels.Push(panel);
            panel.Activate(true);
        }

        public void Return()
        {
            if (m_panels.Count > 0)
            {
                m_panels.Pop().Deactivate();
                CurrentPanel?.Activate(false);
            }
        }

        public void Clear()
        {
            while (m_panels.Count > 0)
            {
                m_panels.Pop().Deactivate();
            }
        }

        /// <summary>
        /// Presses a key of the menu shown: a one-of-N key sets its parameter and follows its branch,
        /// a rotary key steps to (or takes) an element, a branch key opens its panel, an active-function
        /// key takes the value typed. A disabled or missing key is refused.
        /// </summary>
        public bool Press(string label, string value)
        {
            SoftPanelInfo panel = CurrentPanel;
            SoftKeyInfo key = panel?.Keys.FirstOrDefault(k => k.Visible && k.LabelText1 == label);
            if (key == null || !key.Enabled)
            {
                InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg(ScpiStatusNumber.SettingsConflict, "Key not available: " + label);
                return false;
            }
            OneOfNInfoList list = panel.ListOf(key);
            try
            {
                if (list != null)
                {
                    list.BindParameter.UserSet(key.ButtonData);
                }
                else if (key.Elements.Count > 0)
                {
                    int current = key.Elements.FindIndex(e => Equals(e.Value, key.SelectedEnumParameter.Value));
                    int next = value == null ? (current + 1) % key.Elements.Count : key.Elements.FindIndex(e => e.Key == value);
                    key.SelectedEnumParameter.UserSet(key.Elements[next].Value);
                }
                else if (key.BranchContext == null && key.SelectedDataParameter != null && value != null)
                {
                    key.SelectedDataParameter.UserSet(key.SelectedDataParameter.Parse(value));
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException)
            {
                InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg(ScpiStatusNumber.IllegalParameterValue, value);
                return false;
            }
            if (key.BranchContext != null)
            {
                SetContext(key.BranchContext);
            }
            return true;
        }
    }
}
