// Stand-in for the analyzer framework: the display of a mode and its measurement views.
using System;
using System.Collections.Generic;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.Application.Controls
{
    public interface IMeasurementViewContainer
    {
        IMeasurement Measurement { get; }
        PanelBase PanelBase { get; }
    }

    public class MeasurementViewContainer : IMeasurementViewContainer
    {
        public IMeasurement Measurement { get; set; }
        public PanelBase PanelBase { get; set; }
    }

    /// <summary>
    /// The display of a mode: its views, one per measurement, and the PanelBase they share.
    /// </summary>
    public class ApplicationView : IDisposable
    {
        protected IApplication _application;
        protected MeasurementViewContainer _currentMeasView;

        public ApplicationView()
        {
        }

        public ApplicationView(InstrumentStyle theStyle, IApplication theApp)
        {
            _application = theApp;
            DataDictionary = ((IDataContainer)theApp).DataDictionary;
            PanelBase = new PanelBase(DataDictionary);
        }

        public IApplication Application { get { return _application; } }
        public IDataDictionary DataDictionary { get; }
        public PanelBase PanelBase { get; }
        public List<MeasurementViewContainer> Views { get; } = new List<MeasurementViewContainer>();
        public IMeasurementViewContainer ActiveMeasurementView { get; set; }

        protected void AddView(IMeasurement measurement, Type viewType, object[] args)
        {
            MeasurementViewContainer view = (MeasurementViewContainer)Activator.CreateInstance(viewType, args);
            view.Measurement = measurement;
            view.PanelBase = PanelBase;
            Views.Add(view);
            if (measurement == _application.CurrentMeasurement)
            {
                _currentMeasView = view;
            }
        }

        /// <summary>
        /// The Mode Setup hard key.
        /// </summary>
        public void PressModeSetup()
        {
            PanelBase.Clear();
            ProcessModeSetup();
        }

        protected virtual void ProcessModeSetup()
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
