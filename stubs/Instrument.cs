// Stand-in for the analyzer framework: the small Instrument host that loads the mode and plays the analyzer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MeasApplication;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.InstConfInterfaces;

namespace Keysight.SA.FrameworkCore
{
    /// <summary>
    /// Plays the analyzer: fills the services, loads and starts the mode, builds its SCPI tree and
    /// display, and takes SCPI lines and key presses.
    /// </summary>
    public class Instrument : IDisposable
    {
        private const string ModeAssembly = "Agilent.SA.WimaxOfdma";
        private readonly MessageService m_messageService = new MessageService();

        #region Settings
        public Hashtable PlatformDatabase { get; } = new Hashtable { { "PreampMaxFreq", 3.6e9 }, { "RFMinFreq", 9e3 }, { "RFMaxFreq", 26.5e9 } };
        public ProductFamily ProductFamily { get; set; }
        public bool DiskAccessAllowed { get; set; } = true;
        #endregion

        public ApplicationBase Mode { get; private set; }
        public ApplicationView Display { get; private set; }
        public ScpiTree ScpiTree { get; private set; }
        public SaveRecallService SaveRecallService { get; } = new SaveRecallService();

        public void Start(string measName)
        {
            LicenseUtil.InstrumentProductFamily = ProductFamily;
            LicenseUtil.IsDiskAccessAllowed = DiskAccessAllowed;
            SystemDataService systemDataService = new SystemDataService();
            systemDataService.DataDictionary["PlatformDatabase"] = PlatformDatabase;
            InstrumentServiceProvider.Register<ISystemDataService>(systemDataService);
            InstrumentServiceProvider.Register<IMessageService>(m_messageService);
            InstrumentServiceProvider.Register<ISaveRecallService>(SaveRecallService);

            Assembly mode = Assembly.Load(ModeAssembly);
            Mode = (ApplicationBase)Activator.CreateInstance(mode.GetType(ModeAssembly + ".WimaxOfdmaApplication"));
            SaveRecallService.Application = Mode;
            Mode.Initialize(new ApplicationInfo("WIMAXOFDMA"), measName);
            Mode.Start();
            ScpiTree = new ScpiTree();
            Mode.InstallScpi(ScpiTree);
            Display = (ApplicationView)Activator.CreateInstance(mode.GetType(ModeAssembly + ".WimaxOfdmaAppDisplay"), InstrumentStyle.Default, Mode);
        }

        /// <summary>
        /// Runs an SCPI line; a query returns its answer.
        /// </summary>
        public string Scpi(string line)
        {
            return ScpiTree.Execute(line);
        }

        /// <summary>
        /// Presses the hard key Mode Setup, Return or Recall, or else a soft key of the menu shown.
        /// </summary>
        public bool PressKey(string label, string value = null)
        {
            PanelBase panelBase = Display.PanelBase;
            switch (label)
            {
                case "Mode Setup":
                    Display.PressModeSetup();
                    return true;
                case "Return":
                    panelBase.Return();
                    return true;
                case "Recall":
                    panelBase.Clear();
                    panelBase.Show(panelBase.AppPanelProvider[typeof(RecallPanel)]);
                    return true;
                default:
                    return panelBase.Press(label, value);
            }
        }

        public SoftPanelInfo Menu
        {
            get { return Display.PanelBase.CurrentPanel; }
        }

        /// <summary>
        /// The menu shown: its title, then a line a key with label, readback and selected or disabled.
        /// </summary>
        public string MenuText()
        {
            SoftPanelInfo panel = Menu;
            if (panel == null)
            {
                return "(no menu)";
            }
            StringBuilder text = new StringBuilder(panel.Title);
            foreach (SoftKeyInfo key in panel.Keys.Where(k => k.Visible))
            {
                text.Append("\n  ").Append(key.LabelText1);
                if (!string.IsNullOrEmpty(key.SupplementalText))
                {
                    text.Append(" (").Append(key.SupplementalText).Append(')');
                }
                text.Append(" | ").Append((key.Readback ?? "").Trim());
                text.Append(panel.IsSelected(key) ? " | selected" : "").Append(key.Enabled ? "" : " | disabled");
            }
            return text.ToString();
        }

        /// <summary>
        /// The messages posted since the last call.
        /// </summary>
        public List<string> TakeMessages()
        {
            List<string> messages = new List<string>(m_messageService.Messages);
            m_messageService.Messages.Clear();
            return messages;
        }

        public void Dispose()
        {
            Display?.Dispose();
            Mode?.Dispose();
        }
    }
}
