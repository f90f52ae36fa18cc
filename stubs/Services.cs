// Stand-in for the analyzer framework: the instrument services, the licence handler and the save/recall service.
using System;
using System.Collections.Generic;
using System.IO;
using Agilent.SA.Application;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements;
using Agilent.SA.Serialize;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    /// <summary>
    /// The services of the instrument, in a registry that the host fills.
    /// </summary>
    public static class InstrumentServiceProvider
    {
        private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>();

        public static void Register<T>(T service)
        {
            s_services[typeof(T)] = service;
        }

        public static T GetService<T>() where T : class
        {
            object service;
            s_services.TryGetValue(typeof(T), out service);
            return service as T;
        }
    }

    public enum ScpiStatusNumber
    {
        ParameterNotAllowed = -108,
        UndefinedHeader = -113,
        SettingsConflict = -221,
        IllegalParameterValue = -224,
        FileNameNotFound = -256,
        IllegalProgramName = -282
    }

    public interface IMessageService
    {
        void PostErrorMsg(ScpiStatusNumber number, string text);
        void PostAdvisoryMsg(string text);
    }

    /// <summary>
    /// Keeps what is posted so that the host can print it.
    /// </summary>
    public class MessageService : IMessageService
    {
        public List<string> Messages { get; } = new List<string>();

        public void PostErrorMsg(ScpiStatusNumber number, string text)
        {
            Messages.Add(string.Format("Error {0} {1}: {2}", (int)number, number, text));
        }

        public void PostAdvisoryMsg(string text)
        {
            Messages.Add("Advisory: " + text);
        }
    }

    public interface IMeasurement
    {
        string Name { get; }
        bool Enabled { get; set; }
    }

    public interface IApplication
    {
        string Name { get; }
        IMeasurement CurrentMeasurement { get; }
        event EventHandler MeasurementSwappedEvent;
        IMeasurement GetMeasurement(string name);
    }

    public enum InstrumentStyle
    {
        Default
    }

    public enum SaveRecallPanelType
    {
        Export,
        Import
    }

    public interface ISaveRecallService
    {
        void DoImportDataFromFile(string fileName, DataContainerType type, int index);
        void DoExportDataToFile(ref string fileName, DataContainerType type, int index);
        void DoRecallPresetMaskFile(string fileName);
    }

    public interface ISaveRecallUI
    {
        void Register(SaveRecallPanelType type, string modeName, SoftPanel panel);
    }

    /// <summary>
    /// Keeps the modes' save/recall panels, and imports and exports through the serializers of the
    /// current measurement.
    /// </summary>
    public class SaveRecallService : ISaveRecallService, ISaveRecallUI
    {
        private readonly Dictionary<string, List<SoftPanel>> m_panels = new Dictionary<string, List<SoftPanel>>();

        public IApplication Application { get; set; }

        public void Register(SaveRecallPanelType type, string modeName, SoftPanel panel)
        {
            Panels(type, modeName).Add(panel);
        }

        public List<SoftPanel> Panels(SaveRecallPanelType type, string modeName)
        {
            List<SoftPanel> panels;
            if (!m_panels.TryGetValue(type + ":" + modeName, out panels))
            {
                m_panels[type + ":" + modeName] = panels = new List<SoftPanel>();
            }
            return panels;
        }

        public void DoImportDataFromFile(string fileName, DataContainerType type, int index)
        {
            if (FileExists(fileName))
            {
                Serializer(type).Import(fileName);
            }
        }

        public void DoExportDataToFile(ref string fileName, DataContainerType type, int index)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            Serializer(type).Export(fileName);
        }

        public void DoRecallPresetMaskFile(string fileName)
        {
            if (FileExists(fileName))
            {
                File.ReadAllLines(fileName);
            }
        }

        private DataSerializer Serializer(DataContainerType type)
        {
            return ((MeasurementBase)Application.CurrentMeasurement).DataSerializers[type];
        }

        private static bool FileExists(string fileName)
        {
            if (File.Exists(fileName))
            {
                return true;
            }
            InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg(ScpiStatusNumber.FileNameNotFound, fileName);
            return false;
        }
    }
}

namespace Keysight.SA.InstConfInterfaces
{
    public interface ISystemDataService
    {
        IDataDictionary DataDictionary { get; }
    }

    /// <summary>
    /// Holds the platform database under "PlatformDatabase".
    /// </summary>
    public class SystemDataService : ISystemDataService
    {
        public IDataDictionary DataDictionary { get; } = new Keysight.SA.Data.DataDictionary();
    }
}

namespace Agilent.SA.LogicalLicenseInterfaces
{
    public interface ILogicalLicenseInfo
    {
        bool State { get; }
    }
}

namespace Agilent.SA.LicenseHandlerInterfaces
{
    public interface ILogicalLicenseHandler
    {
        ILogicalLicenseInfo GetLicenseInfo(string name);
    }

    /// <summary>
    /// Licence-server stand-in: it refuses every licence.
    /// </summary>
    public class LogicalLicenseHandler : ILogicalLicenseHandler
    {
        public ILogicalLicenseInfo GetLicenseInfo(string name)
        {
            return null;
        }
    }

    public static class LicenseHandlerHelper
    {
        public static ILogicalLicenseHandler GetLicenseHandler()
        {
            return new LogicalLicenseHandler();
        }
    }
}

namespace Keysight.Ccl.Api
{
    public interface IApplicationInfo
    {
        string ScpiName { get; }
    }
}

namespace Agilent.SA.MeasApplication
{
    public class ApplicationInfo : Keysight.Ccl.Api.IApplicationInfo
    {
        public ApplicationInfo(string scpiName)
        {
            ScpiName = scpiName;
        }

        public string ScpiName { get; }
    }
}
